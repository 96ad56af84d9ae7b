// Stand-in for the Unity engine's UI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems):
// the controls, events and pointer handlers that the scripts use, with no rendering.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events {
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase<TAction> where TAction : Delegate {
        protected readonly List<TAction> _calls = new List<TAction>();

        public void AddListener(TAction call) => _calls.Add(call);

        public void RemoveListener(TAction call) => _calls.Remove(call);

        public void RemoveAllListeners() => _calls.Clear();
    }

    public class UnityEvent : UnityEventBase<UnityAction> {
        public void Invoke() {
            foreach (var call in _calls.ToArray()) {
                call();
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase<UnityAction<T0>> {
        public void Invoke(T0 arg0) {
            foreach (var call in _calls.ToArray()) {
                call(arg0);
            }
        }
    }
}

namespace UnityEngine.EventSystems {
    public class PointerEventData {
        public Vector2 position;
        public Vector2 pressPosition;
        public Vector2 delta;
    }

    public interface IPointerDownHandler {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IBeginDragHandler {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler {
        void OnEndDrag(PointerEventData eventData);
    }

    public interface IScrollHandler {
        void OnScroll(PointerEventData eventData);
    }
}

namespace UnityEngine.UI {
    public class Button : MonoBehaviour, IPointerClickHandler {
        public UnityEvent onClick = new UnityEvent();

        /// <summary>
        /// The real Button raises onClick only when it is active and interactable, but this stub
        /// raises it on every click.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData) => onClick.Invoke();
    }

    public class Toggle : MonoBehaviour, IPointerClickHandler {
        public bool isOn;

        /// <summary>
        /// Clicking flips isOn, but nothing is notified: this stub has no onValueChanged event,
        /// unlike the real Toggle, which raises one whenever isOn changes.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData) => isOn = !isOn;
    }

    public class Image : MonoBehaviour {
        public Color color = Color.white;
    }

    public class ContentSizeFitter : MonoBehaviour { }

    /// <summary>
    /// With no viewport here, drags and scrolls passed to the list move nothing.
    /// </summary>
    public class ScrollRect : MonoBehaviour {
        public RectTransform content;
        public Vector2 normalizedPosition;
        public Vector2 velocity;

        public void OnBeginDrag(PointerEventData eventData) { }

        public void OnDrag(PointerEventData eventData) { }

        public void OnEndDrag(PointerEventData eventData) { }

        public void OnScroll(PointerEventData eventData) { }
    }

    /// <summary>
    /// Stacks the active children from the top, each frame; only their heights are set.
    /// </summary>
    public class VerticalLayoutGroup : MonoBehaviour {
        internal void Layout() {
            var top = 0f;
            foreach (var child in transform.children) {
                if (!child.gameObject.activeSelf) {
                    continue;
                }
                var height = child.sizeDelta.y;
                child.localPosition = new Vector3(child.localPosition.x, top - height / 2, child.localPosition.z);
                top -= height;
            }
        }
    }
}
