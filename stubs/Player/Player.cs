// Stand-in for the Unity player: wakes a scene, runs its frames in real time and turns typed
// commands into what a user's touches would do. Not the engine's player.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public sealed class Player {
    private const int kFrameMilliseconds = 16;

    private readonly GameObject _root;

    /// <summary>
    /// Wakes the scene and runs its first frame, where the start shows the first screen.
    /// </summary>
    public Player(GameObject root) {
        _root = root;
        Engine.Reset();
        root.SetActive(true);
        Frame();
    }

    public static void Main(string[] args) {
        if (args.Contains("--carrier-data")) {
            Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
        }
        var file = args.Skip(1).FirstOrDefault(x => !x.StartsWith("--")) ?? Path.Combine(AppContext.BaseDirectory, "Records.json");
        var player = new Player(args.FirstOrDefault() == "rc" ? Scenes.Rc() : Scenes.Tmi(File.ReadAllText(file)));
        var lines = new BlockingCollection<string>();
        new Thread(() => {
            for (var line = Console.ReadLine(); line != null; line = Console.ReadLine()) {
                lines.Add(line);
            }
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();
        while (!lines.IsCompleted) {
            if (lines.TryTake(out var line, kFrameMilliseconds) && !player.Execute(line)) {
                return;
            }
            player.Frame();
        }
    }

    public void Frame() {
        Thread.Sleep(kFrameMilliseconds);
        Engine.Frame();
    }

    /// <summary>
    /// Runs one command; false for quit. A failing command is reported and the player goes on.
    /// </summary>
    public bool Execute(string line) {
        var words = line.Trim().Split(' ', 3);
        try {
            switch (words[0]) {
                case "quit":
                    return false;
                case "show":
                    foreach (var child in Children(_root.transform)) {
                        Show(child.transform, string.Empty);
                    }
                    Console.WriteLine();
                    break;
                case "wait":
                    for (var end = Time.time + int.Parse(words[1]) / 1000f; Time.time < end;) {
                        Frame();
                    }
                    break;
                case "tap":
                    Tap(Find(words[1]), words.Length > 2 ? float.Parse(words[2], CultureInfo.InvariantCulture) : 0);
                    break;
                case "type":
                    Find(words[1]).GetComponent<TMP_InputField>().text = words.Length > 2 ? words[2] : string.Empty;
                    break;
                case "drag":
                    Drag(Find(words[1]), Offset(words[2]));
                    break;
                case "release":
                    Release(Find(words[1]));
                    break;
                case "swipe":
                    Swipe(Find(words[1]), words.Length > 2 ? Offset(words[2]) : new Vector2(20, 0));
                    break;
                case "":
                    break;
                default:
                    Console.WriteLine("unknown command: " + words[0]);
                    break;
            }
        }
        catch (Exception e) {
            Console.WriteLine("error: " + e.Message);
        }
        return true;
    }

    private static Vector2 Offset(string xy) {
        var offset = xy.Split(' ').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
        return new Vector2(offset[0], offset[1]);
    }

    /// <summary>
    /// The named object's handlers get the events directly, whereas Unity's input module raycasts
    /// from the pointer to find its target; the x argument only sets Input.mousePosition.
    /// </summary>
    private void Tap(GameObject target, float x) {
        Input.mousePosition = new Vector3(x, 0, 0);
        var e = Press(target);
        Send<IPointerDownHandler>(target, h => h.OnPointerDown(e));
        Send<IPointerUpHandler>(target, h => h.OnPointerUp(e));
        Send<IPointerClickHandler>(target, h => h.OnPointerClick(e));
    }

    /// <summary>
    /// Sends OnDrag without OnBeginDrag and moves the press position along with the pointer,
    /// whereas Unity sends OnBeginDrag before the first OnDrag and keeps the press position where
    /// the press began.
    /// </summary>
    private void Drag(GameObject target, Vector2 offset) {
        var e = Press(target);
        e.position = e.pressPosition = e.position + offset;
        Send<IPointerDownHandler>(target, h => h.OnPointerDown(e));
        Send<IDragHandler>(target, h => h.OnDrag(e));
    }

    private void Release(GameObject target) {
        var e = Press(target);
        Send<IPointerUpHandler>(target, h => h.OnPointerUp(e));
        Send<IEndDragHandler>(target, h => h.OnEndDrag(e));
    }

    /// <summary>
    /// Drags a step each frame while something takes the drag, for three seconds at most.
    /// </summary>
    private void Swipe(GameObject target, Vector2 step) {
        var e = Press(target);
        e.delta = step;
        Send<IPointerDownHandler>(target, h => h.OnPointerDown(e));
        Send<IBeginDragHandler>(target, h => h.OnBeginDrag(e));
        var dragging = true;
        for (var end = Time.time + 3; dragging && Time.time < end;) {
            e.position += e.delta;
            dragging = Send<IDragHandler>(target, h => h.OnDrag(e));
            Frame();
        }
        Send<IPointerUpHandler>(target, h => h.OnPointerUp(e));
        Send<IEndDragHandler>(target, h => h.OnEndDrag(e));
    }

    private static PointerEventData Press(GameObject target) {
        var position = target.transform.position;
        return new PointerEventData { position = position, pressPosition = position };
    }

    /// <summary>
    /// Hands an event to the active, enabled handlers of the nearest object, from the target up.
    /// </summary>
    private static bool Send<T>(GameObject target, Action<T> handle) {
        for (var node = target.transform; node != null; node = node.parent) {
            var handlers = node.gameObject.GetComponents<T>().Where(h => ((Behaviour)(object)h).isActiveAndEnabled).ToArray();
            if (handlers.Length > 0) {
                Array.ForEach(handlers, handle);
                return true;
            }
        }
        return false;
    }

    private static GameObject[] Children(RectTransform node) =>
        Enumerable.Range(0, node.childCount).Select(i => node.GetChild(i).gameObject).Where(x => x.activeSelf).ToArray();

    /// <summary>
    /// A name shared by active siblings is told apart as name#index.
    /// </summary>
    private static string Segment(GameObject node) {
        var namesakes = Children(node.transform.parent).Where(x => x.name == node.name).ToList();
        return namesakes.Count > 1 ? node.name + "#" + namesakes.IndexOf(node) : node.name;
    }

    private GameObject Find(string path) {
        var node = _root;
        foreach (var segment in path.Split('/')) {
            node = Children(node.transform).FirstOrDefault(x => Segment(x) == segment || x.name == segment)
                ?? throw new ArgumentException("no active object " + path);
        }
        return node;
    }

    /// <summary>
    /// Prints each active object with what a user sees on it: texts, inputs, toggles, buttons and
    /// tinted rows.
    /// </summary>
    private static void Show(RectTransform node, string parentPath) {
        var path = parentPath + Segment(node.gameObject);
        var seen = string.Concat(node.gameObject.GetComponents<Behaviour>().Where(x => x.isActiveAndEnabled).Select(component => component switch {
            TMP_InputField input => " [input: " + input.text + "]",
            TMP_Text text => " \"" + text.GetParsedText().Replace("\n", "\n    ") + "\"",
            Toggle toggle => toggle.isOn ? " [on]" : " [off]",
            Button => " [button]",
            Image image when image.color != Color.white => " [tinted]",
            _ => string.Empty
        }));
        if (seen.Length > 0) {
            Console.WriteLine(path + ":" + seen);
        }
        foreach (var child in Children(node)) {
            Show(child.transform, path + "/");
        }
    }
}
