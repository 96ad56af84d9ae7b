// Stand-in for the Unity player: the two scenes, built in code as the editor would have saved them
// (objects nested as on screen, serialized fields set), each with the start added.
using System.Reflection;
using Game;
using Game.UI.Hud;
using Game.UI.Pool;
using TMPro;
using UI.Hud;
using UI.Hud.TMI;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes {
    private const string kRcAbout = "Remote control for a model over UDP. <link=\"stand-with-ua\">Stand with Ukraine</link> | <link=\"support-ua\">Support the army</link>";

    private const string kTmiAbout = "<link=\"stand-with-ua\">Stand with Ukraine</link> | <link=\"support-ua\">Support the army</link> | "
        + "<link=\"volonters\">Volunteers</link> | <link=\"app-station\">App station</link> | <link=\"app-info\">App info</link> | <link=\"site\">Site</link>";

    /// <summary>
    /// The remote control: settings, joysticks and about contents, the log panel and the start.
    /// </summary>
    public static GameObject Rc() {
        var root = Node(null, "Scene");
        // The editor sets serialized fields before Awake runs, while Add sets them after
        // AddComponent; keeping the root inactive holds back every Awake and OnEnable until the
        // player activates the whole scene.
        root.SetActive(false);
        var hud = Node(root, "GameHudView");
        var settings = Node(hud, "Settings");
        var joysticks = Node(hud, "Joysticks");
        var about = Node(hud, "About");
        var warning = Text(hud, "MobileDataWarning", "Mobile data is on: the controller may be unreachable.");
        warning.gameObject.SetActive(false);
        var log = Node(hud, "LogPanel");
        var fullLogs = Node(log, "FullLogs");
        var scroll = Node(fullLogs, "Scroll");
        var content = Node(scroll, "Content");
        var logPanel = Add<LogPanelHudView>(log, ("_txtStatus", Text(log, "Status")), ("_btnExpand", Button(log, "Expand")),
            ("_btnClose", Button(fullLogs, "Close")), ("_scrollRect", Add<ScrollRect>(scroll, ("content", content.transform))),
            ("_txtLogs", Text(content, "Logs")), ("_contentSizeFitter", Add<ContentSizeFitter>(content)), ("_fullLogs", fullLogs));
        var view = Add<GameHudView>(hud, ("_aboutContent", about), ("_joysticksContent", joysticks), ("_settingsContent", settings),
            ("_ipInputField", Input(settings, "IP")), ("_portInputField", Input(settings, "Port")), ("_delayInputField", Input(settings, "Delay")),
            ("_autoCenterToggle", Toggle(settings, "AutoCenter", true)), ("_goToJoysticksButton", Button(settings, "Joysticks")),
            ("_goToAboutButton", Button(settings, "About")), ("_backButton", Button(joysticks, "Back")),
            ("_leftStick", Stick(joysticks, "LeftStick", -300)), ("_rightStick", Stick(joysticks, "RightStick", 300)),
            ("_toggle1", Toggle(joysticks, "Toggle1")), ("_toggle2", Toggle(joysticks, "Toggle2")),
            ("_toggle3", Toggle(joysticks, "Toggle3")), ("_toggle4", Toggle(joysticks, "Toggle4")),
            ("_txtDisableInternet", warning), ("_logPanelView", logPanel), ("_aboutPanelView", AboutPanel(Node(about, "AboutPanel"), kRcAbout)));
        Add<Bootstrap>(Node(root, "Start"), ("_huds", new BaseHud[] { view }));
        return root;
    }

    /// <summary>
    /// The record list: the list, log, description and about screens, the row prefabs and the
    /// start with the records file. Screens other than the list wait inactive.
    /// </summary>
    public static GameObject Tmi(string records) {
        var root = Node(null, "Scene");
        root.SetActive(false);
        var prefabs = Node(root, "Prefabs");
        // Unlike Unity, where a prefab is an asset outside the scene, the row prefabs are scene
        // objects kept under an inactive parent, so they never wake while Instantiate copies them.
        prefabs.SetActive(false);
        var row = Node(prefabs, "Row");
        row.transform.sizeDelta = new Vector2(1080, 120);
        var background = Add<Image>(row);
        Add<MainMenuItemView>(row, ("_txtTitle", Text(row, "Title")), ("_txtDescription", Text(row, "Description")),
            ("_swipeToRightBehaviour", Add<SwipeToRightBehaviour>(row, ("_rectTransform", row.transform))),
            ("_savedColor", new Color(1f, 0.85f, 0.4f, 1f)), ("_imgBg", background));
        var logRow = Node(prefabs, "Row");
        logRow.transform.sizeDelta = new Vector2(1080, 120);
        Add<LogItemView>(logRow, ("_btn", Add<Button>(logRow)), ("_txtTitle", Text(logRow, "Title")), ("_txtDescription", Text(logRow, "Description")));

        var menu = Node(root, "MainMenuView");
        var menuView = Add<MainMenuView>(menu, ("_inputField", Input(menu, "Search")), ("_btnLog", Button(menu, "Log")),
            ("_btnAbout", Button(menu, "About")), ("_btnSettings", Button(menu, "Settings")), ("_scrollRect", List(menu, row, out var menuPool)),
            ("_poolFactory", menuPool), ("_btnPrevPage", Button(menu, "Prev")), ("_txtCurrentPage", Text(menu, "Page")), ("_btnNextPage", Button(menu, "Next")));

        var log = Node(root, "LogView");
        var logView = Add<LogView>(log, ("_btnBack", Button(log, "Back")), ("_btnCopy", Button(log, "Copy")), ("_btnClear", Button(log, "Clear")),
            ("_scrollRect", List(log, logRow, out var logPool)), ("_poolFactory", logPool),
            ("_btnPrevPage", Button(log, "Prev")), ("_txtCurrentPage", Text(log, "Page")), ("_btnNextPage", Button(log, "Next")));

        var description = Node(root, "DescriptionView");
        var descriptionView = Add<DescriptionView>(description, ("_txtTitle", Text(description, "Title")),
            ("_txtDescription", Text(description, "Description")), ("_btnBack", Button(description, "Back")), ("_btnStore", Button(description, "Store")));

        var aboutView = AboutPanel(Node(root, "AboutView"), kTmiAbout);
        foreach (var screen in new GameObject[] { log, description, aboutView.gameObject }) {
            screen.SetActive(false);
        }
        Add<Bootstrap>(Node(root, "Start"), ("_huds", new BaseHud[] { menuView, logView, descriptionView, aboutView }), ("_records", new TextAsset(records)));
        return root;
    }

    private static GameObject Node(GameObject parent, string name, float x = 0, float y = 0) {
        var node = new GameObject(name);
        node.transform.SetParent(parent?.transform);
        node.transform.localPosition = new Vector3(x, y, 0);
        return node;
    }

    /// <summary>
    /// Adds a component and sets its serialized fields by name, as the editor does.
    /// </summary>
    private static T Add<T>(GameObject node, params (string name, object value)[] fields) where T : Component {
        var component = node.AddComponent<T>();
        foreach (var (name, value) in fields) {
            FieldInfo field;
            for (var type = typeof(T); (field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) == null;) {
                type = type.BaseType;
            }
            field.SetValue(component, value);
        }
        return component;
    }

    private static TextMeshProUGUI Text(GameObject parent, string name, string text = "") {
        var component = Add<TextMeshProUGUI>(Node(parent, name));
        component.text = text;
        return component;
    }

    private static Button Button(GameObject parent, string name) => Add<Button>(Node(parent, name));

    private static TMP_InputField Input(GameObject parent, string name) => Add<TMP_InputField>(Node(parent, name));

    private static Toggle Toggle(GameObject parent, string name, bool isOn = false) => Add<Toggle>(Node(parent, name), ("isOn", isOn));

    /// <summary>
    /// A stick of 200 by 200 with its knob as a child and its two value texts.
    /// </summary>
    private static Joystick Stick(GameObject parent, string name, float x) {
        var stick = Node(parent, name, x, -200);
        stick.transform.sizeDelta = new Vector2(200, 200);
        return Add<Joystick>(stick, ("_rectTransform", stick.transform), ("_joystickRectTransform", Node(stick, "Knob").transform),
            ("_xCoordinateText", Text(stick, "X", "1500")), ("_yCoordinateText", Text(stick, "Y", "1500")));
    }

    /// <summary>
    /// A scrolling list whose content stacks the rows that its pool makes from the prefab.
    /// </summary>
    private static ScrollRect List(GameObject parent, GameObject prefab, out ComponentPoolFactory pool) {
        var list = Node(parent, "List");
        var content = Node(list, "Content");
        Add<VerticalLayoutGroup>(content);
        pool = Add<ComponentPoolFactory>(content, ("_prefab", prefab), ("_content", content.transform));
        return Add<ScrollRect>(list, ("content", content.transform));
    }

    private static AboutPanelHudView AboutPanel(GameObject node, string text) {
        var txt = Text(node, "Text", text);
        return Add<AboutPanelHudView>(node, ("_linkClickHandler", txt.gameObject.AddComponent<TMPLinkClickHandler>()), ("_btnBack", Button(node, "Back")));
    }
}
