// Stand-in for the Unity engine (UnityEngine): objects, components, their lifecycle and the frame
// loop, done plainly. Not the engine itself.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine {
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute {
        public HeaderAttribute(string header) { }
    }

    /// <summary>
    /// The required type is ignored here; Unity adds it to the object when a component carrying
    /// this attribute is added.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class RequireComponent : Attribute {
        public RequireComponent(Type type) { }
    }

    public class Object {
        public string name;

        /// <summary>
        /// Copies a prefab: the same components with their serialized values, and its children;
        /// references inside the prefab point into the copy. The copy wakes under its parent.
        /// </summary>
        public static GameObject Instantiate(GameObject original, RectTransform parent) {
            var map = new Dictionary<Object, Object>();
            var copy = Copy(original, map);
            copy.name = original.name + "(Clone)";
            foreach (var pair in map) {
                if (pair.Key is Component component) {
                    CopyFields(component, (Component)pair.Value, map);
                }
            }
            copy.transform.SetParent(parent);
            copy.SetActive(original.activeSelf);
            return copy;
        }

        private static GameObject Copy(GameObject original, Dictionary<Object, Object> map) {
            var copy = new GameObject(original.name) { activeSelf = false };
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (var component in original.GetComponents<Component>().Skip(1)) {
                map[component] = copy.AddComponent(component.GetType());
            }
            foreach (var child in original.transform.children) {
                var childCopy = Copy(child.gameObject, map);
                childCopy.transform.SetParent(copy.transform);
                childCopy.activeSelf = child.gameObject.activeSelf;
            }
            return copy;
        }

        /// <summary>
        /// Only value types, strings and object references are copied; a serialized list, array or
        /// class keeps the new component's own value, whereas Unity's Instantiate copies those as
        /// well.
        /// </summary>
        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map) {
            for (var type = from.GetType(); type != typeof(Component); type = type.BaseType) {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    if (!field.IsPublic && !field.IsDefined(typeof(SerializeField))) {
                        continue;
                    }
                    var value = field.GetValue(from);
                    if (value is Object reference) {
                        field.SetValue(to, map.GetValueOrDefault(reference, reference));
                    } else if (field.FieldType.IsValueType || value is string) {
                        field.SetValue(to, value);
                    }
                }
            }
        }
    }

    public sealed class GameObject : Object {
        private readonly List<Component> _components = new List<Component>();

        public GameObject(string name) {
            this.name = name;
            // Every object gets a RectTransform here, whereas a new GameObject in Unity gets a
            // plain Transform.
            transform = AddComponent<RectTransform>();
        }

        public RectTransform transform { get; }

        public bool activeSelf { get; internal set; } = true;

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        internal Component AddComponent(Type type) {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            _components.Add(component);
            (component as Behaviour)?.Refresh();
            return component;
        }

        public T GetComponent<T>() => _components.OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => _components.OfType<T>().ToArray();

        public void SetActive(bool value) {
            activeSelf = value;
            Refresh();
        }

        /// <summary>
        /// Parent before children: wakes what became active, and enables or disables each
        /// behaviour whose active-and-enabled state changed.
        /// </summary>
        internal void Refresh() {
            foreach (var behaviour in GetComponents<Behaviour>()) {
                behaviour.Refresh();
            }
            foreach (var child in transform.children.ToArray()) {
                child.gameObject.Refresh();
            }
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }

        public RectTransform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component {
        [SerializeField]
        private bool m_Enabled = true;

        private bool _awake;

        internal bool started;

        public bool enabled {
            get => m_Enabled;
            set {
                m_Enabled = value;
                Refresh();
            }
        }

        public bool isActiveAndEnabled { get; private set; }

        internal void Refresh() {
            if (gameObject.activeInHierarchy && !_awake) {
                _awake = true;
                Engine.behaviours.Add(this);
                Call("Awake");
            }
            var live = gameObject.activeInHierarchy && m_Enabled;
            if (live == isActiveAndEnabled) {
                return;
            }
            isActiveAndEnabled = live;
            Call(live ? "OnEnable" : "OnDisable");
        }

        /// <summary>
        /// Calls a message method such as Awake when the script has one; an exception is logged.
        /// </summary>
        internal void Call(string message) {
            try {
                GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(this, null);
            }
            catch (TargetInvocationException e) {
                Debug.LogException(e.InnerException);
            }
        }
    }

    public class MonoBehaviour : Behaviour {
        /// <summary>
        /// Runs the first step at once; the rest each frame, after a frame or a WaitForSeconds.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine) {
            var coroutine = new Coroutine(routine);
            Engine.routines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine) => Engine.routines.Remove(routine);
    }

    public sealed class Coroutine {
        private readonly IEnumerator _routine;

        internal int frame;

        internal float time;

        internal Coroutine(IEnumerator routine) => _routine = routine;

        internal void Step() {
            try {
                if (!_routine.MoveNext()) {
                    Engine.routines.Remove(this);
                    return;
                }
            }
            catch (Exception e) {
                Engine.routines.Remove(this);
                Debug.LogException(e);
                return;
            }
            frame = Engine.frame + 1;
            // Any yielded value other than WaitForSeconds, such as a Coroutine, waits just one
            // frame here; Unity waits for a yielded Coroutine to finish.
            time = Time.time + (_routine.Current is WaitForSeconds wait ? wait.seconds : 0);
        }
    }

    public sealed class WaitForSeconds {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class TextAsset : Object {
        public TextAsset(string text) => this.text = text;

        public string text { get; }
    }

    /// <summary>
    /// The stand-in's frame loop, which the player runs: Start, coroutines, the main thread's
    /// continuations, then list layout.
    /// </summary>
    public static class Engine {
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static int frame;
        private static readonly Stopwatch _clock = new Stopwatch();
        private static MainThreadContext _context;

        /// <summary>
        /// Starts a new scene's run on the calling thread, which becomes the main thread.
        /// </summary>
        public static void Reset() {
            behaviours.Clear();
            routines.Clear();
            _context = new MainThreadContext();
            SynchronizationContext.SetSynchronizationContext(_context);
            _clock.Restart();
        }

        public static void Frame() {
            var now = (float)_clock.Elapsed.TotalSeconds;
            Time.deltaTime = now - Time.time;
            Time.time = now;
            frame++;
            // Only Start is sent from the frame loop; unlike Unity, no Update or LateUpdate runs.
            foreach (var behaviour in behaviours.ToArray()) {
                if (behaviour.isActiveAndEnabled && !behaviour.started) {
                    behaviour.started = true;
                    behaviour.Call("Start");
                }
            }
            // A routine runs until it ends or is stopped, even after its object is deactivated,
            // whereas Unity stops a behaviour's coroutines when its GameObject is deactivated.
            foreach (var routine in routines.ToArray()) {
                if (routines.Contains(routine) && frame >= routine.frame && now >= routine.time) {
                    routine.Step();
                }
            }
            _context.Pump();
            foreach (var layout in behaviours.OfType<UI.VerticalLayoutGroup>()) {
                if (layout.isActiveAndEnabled) {
                    layout.Layout();
                }
            }
        }

        private sealed class MainThreadContext : SynchronizationContext {
            private readonly ConcurrentQueue<(SendOrPostCallback callback, object state)> _queue = new ConcurrentQueue<(SendOrPostCallback, object)>();

            public override void Post(SendOrPostCallback callback, object state) => _queue.Enqueue((callback, state));

            /// <summary>
            /// Runs what was posted before this frame; an exception is logged.
            /// </summary>
            internal void Pump() {
                for (var count = _queue.Count; count > 0 && _queue.TryDequeue(out var item); count--) {
                    try {
                        item.callback(item.state);
                    }
                    catch (Exception e) {
                        Debug.LogException(e);
                    }
                }
            }
        }
    }
}
