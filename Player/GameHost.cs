using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part: builds the objects the start scene holds, starts GameMainManager, runs
/// frames and carries out typed commands. The Player and the tests both start the game here.
/// </summary>
public class GameHost
{
    readonly StringBuilder output = new StringBuilder();

    public Transform UIRoot { get; private set; }
    public Transform SceneUIRoot { get; private set; }
    public bool Quitted => Engine.QuitRequested;

    /// <summary>Starts the game as a fresh process would: empty scene, static state reset, prefs from disk.</summary>
    public void Start()
    {
        Engine.AssetRoot = Path.Combine(AppContext.BaseDirectory, "Resources");
        Engine.Log = line => output.AppendLine(line);
        Engine.Reset();
        ResetStatics(typeof(GameMainManager).Assembly);

        var uiCamera = new GameObject("UICamera");
        var uiCam = uiCamera.AddComponent<Camera>();
        uiCam.orthographicSize = 5f;
        // The listener sits on the UI camera, which stays active while a mini game hides the map
        // and its camera (AudioManager plays every sound at the active listener).
        uiCamera.AddComponent<AudioListener>();
        var main = new GameObject("Main Camera");
        main.AddComponent<Camera>();
        main.AddComponent<ProCamera2D>();
        main.AddComponent<ProCamera2DPanAndZoom>();
        // A canvas in Screen Space - Camera mode: one canvas unit a screen pixel, so UIRoot is scaled
        // to fit the screen height into the UI camera's view.
        UIRoot = new GameObject("UIRoot").transform;
        UIRoot.localScale = Vector3.one * (2f * uiCam.orthographicSize / Screen.height);
        SceneUIRoot = new GameObject("SceneUIRoot").transform;
        new GameObject("GameMainManager").AddComponent<GameMainManager>();
        // Drawn bottom to top: the map, then the panels.
        PointerInput.DrawGroups = () => Panels().Prepend(SceneUIRoot);
        Engine.Frame();
    }

    static Dictionary<System.Reflection.FieldInfo, object> initialStatics;

    /// <summary>
    /// A new process starts with every static field at its initial value: the values are noted at
    /// the first start and put back at each later one (a collection as a new empty one).
    /// </summary>
    static void ResetStatics(System.Reflection.Assembly asm)
    {
        if (initialStatics == null)
        {
            initialStatics = new Dictionary<System.Reflection.FieldInfo, object>();
            foreach (var type in asm.GetTypes())
                if (!type.ContainsGenericParameters)
                    foreach (var f in type.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
                        if (!f.IsLiteral && !f.IsInitOnly)
                            initialStatics[f] = f.GetValue(null);
            return;
        }
        foreach (var (f, value) in initialStatics)
            f.SetValue(null, value == null || value is string || value is Delegate || f.FieldType.IsValueType ? value : Activator.CreateInstance(value.GetType()));
    }

    /// <summary>Runs one command line and returns what it and the game printed since the last one.</summary>
    public string Run(string line)
    {
        var parts = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            if (parts.Length > 0)
                Execute(parts[0].ToLowerInvariant(), parts.Skip(1).ToArray());
        }
        catch (Exception e)
        {
            output.AppendLine("error: " + e.GetType().Name + ": " + e.Message);
        }
        var printed = output.ToString();
        output.Clear();
        return printed;
    }

    void Execute(string cmd, string[] args)
    {
        switch (cmd)
        {
            case "show":
                if (args.Length > 0 && args[0] == "scene")
                    PrintTree(SceneUIRoot, 0);
                else if (args.Length > 0 && args[0] == "audio")
                    ShowAudio();
                else if (args.Length > 0 && args[0] == "camera")
                    ShowCamera();
                else if (args.Length > 0)
                {
                    var obj = FindPath(args[0]);
                    if (obj == null) Error("no such object: " + args[0]);
                    else PrintTree(obj.transform, 0, true);
                }
                else
                    ShowPanels();
                return;
            case "click":
            case "down":
            case "up":
            case "drag":
            case "slide":
                if (args.Length < 1) { Error("usage: " + cmd + " PATH"); return; }
                var go = FindPath(args[0]);
                if (go == null) { Error("no such object: " + args[0]); return; }
                bool done = cmd switch
                {
                    "click" => PointerInput.Click(go),
                    "down" => PointerInput.Down(go),
                    "up" => PointerInput.Up(go),
                    "drag" => args.Length >= 3 && (PointerInput.Drag(go, new Vector2(Num(args[1]), Num(args[2])))
                        || PathOf(go.transform).StartsWith("SceneUIRoot/") && MSingleton<GameMainManager>.Ins.proCamera2DPanAnd.Pan(new Vector2(Num(args[1]), Num(args[2])))),
                    _ => Slide(go, args.Length > 1 ? Num(args[1]) : float.NaN),
                };
                if (!done)
                    Error(cmd + " did nothing on " + args[0]);
                Engine.Frame();
                return;
            case "key":
                if (args.Length < 1 || !Enum.TryParse(args[0], true, out KeyCode key)) { Error("unknown key"); return; }
                PointerInput.Key(key);
                Engine.Frame();
                return;
            case "wait":
                if (args.Length < 1) { Error("usage: wait SECONDS"); return; }
                Engine.Run(Num(args[0]));
                return;
            case "quit":
                Engine.Quit();
                return;
            default:
                Error("unknown command: " + cmd);
                return;
        }
    }

    void Error(string msg) => output.AppendLine("error: " + msg);

    static float Num(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    bool Slide(GameObject go, float value)
    {
        var slider = go.GetComponent<Slider>();
        if (slider == null || float.IsNaN(value) || !go.activeInHierarchy)
            return false;
        slider.value = value;
        return true;
    }

    /// <summary>
    /// A path below UIRoot or SceneUIRoot, a path below an open panel, or a name (or path end) that
    /// is unique among active objects.
    /// </summary>
    public GameObject FindPath(string path)
    {
        foreach (var root in new[] { UIRoot, SceneUIRoot })
        {
            var t = root.Find(path);
            if (t != null && t.gameObject.activeInHierarchy)
                return t.gameObject;
        }
        var matches = new List<GameObject>();
        foreach (var root in new[] { UIRoot, SceneUIRoot })
            foreach (var t in root.GetComponentsInChildren<Transform>())
                if (PathOf(t).EndsWith("/" + path))
                    matches.Add(t.gameObject);
        return matches.Count == 1 ? matches[0] : null;
    }

    static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

    void ShowPanels()
    {
        foreach (var panel in Panels())
            if (panel.gameObject.activeInHierarchy)
                PrintTree(panel, 0);
    }

    /// <summary>The panels under UIRoot, drawn bottom to top: layer by layer in sibling order.
    /// Panels sit in layer roots; a layer root itself carries no panel.</summary>
    IEnumerable<Transform> Panels()
    {
        foreach (var layer in Children(UIRoot))
            if (layer.GetComponent<BaseUIPanel>() != null)
                yield return layer;
            else
                foreach (var panel in Children(layer))
                    yield return panel;
    }

    static IEnumerable<Transform> Children(Transform t)
    {
        for (int i = 0; i < t.childCount; i++)
            yield return t.GetChild(i);
    }

    /// <summary>Prints an active object and its active children; geometry adds each one's
    /// position (anchored for UI objects) and its z rotation when it is turned.</summary>
    void PrintTree(Transform t, int depth, bool geometry = false)
    {
        if (!t.gameObject.activeSelf)
            return;
        var sb = new StringBuilder(new string(' ', depth * 2)).Append(t.name);
        var text = t.GetComponent<Text>();
        if (text != null && text.enabled && !string.IsNullOrEmpty(text.text))
            sb.Append(" \"").Append(text.text.Replace("\n", "\\n")).Append('"');
        var image = t.GetComponent<Image>();
        if (image != null && image.enabled && image.sprite != null)
            sb.Append(" [").Append(image.sprite.name).Append(']');
        var slider = t.GetComponent<Slider>();
        if (slider != null)
            sb.Append(" slider=").Append(slider.value.ToString("0.##", CultureInfo.InvariantCulture));
        var toggle = t.GetComponent<Toggle>();
        if (toggle != null)
            sb.Append(" toggle=").Append(toggle.isOn ? "on" : "off");
        var animator = t.GetComponent<Animator>();
        if (animator != null)
            sb.Append(" anim=").Append(animator.CurrentState());
        var skeleton = t.GetComponent<Spine.Unity.SkeletonGraphic>();
        if (skeleton != null)
            sb.Append(" spine=").Append(skeleton.AnimationState.GetCurrent(0)?.Animation.Name ?? "-")
              .Append(" skin=").Append(skeleton.Skeleton.Skin?.Name ?? "default");
        if (geometry)
        {
            Vector2 p = t is RectTransform rt ? rt.anchoredPosition : (Vector2)t.localPosition;
            sb.Append(Pos(p));
            int rot = Mathf.RoundToInt(t.localEulerAngles.z) % 360;
            if (rot != 0)
                sb.Append(" rot=").Append(rot);
        }
        output.AppendLine(sb.ToString());
        foreach (var c in Children(t))
            PrintTree(c, depth + 1, geometry);
    }

    /// <summary>The Main Camera: position, orthographicSize, ProCamera2D targets and whether panning is on.</summary>
    void ShowCamera()
    {
        var main = MSingleton<GameMainManager>.Ins;
        var targets = main.proCamera2.CameraTargets.Where(c => c.TargetTransform != null).Select(c => c.TargetTransform.name);
        output.AppendLine("Main Camera" + Pos(main.mSceneMainCamera.transform.position)
            + " size=" + main.mSceneMainCamera.orthographicSize.ToString("0.#", CultureInfo.InvariantCulture)
            + " targets=[" + string.Join(", ", targets) + "] pan=" + (main.proCamera2DPanAnd.enabled ? "on" : "off"));
    }

    static string Pos(Vector2 p) => " pos=(" + p.x.ToString("0.#", CultureInfo.InvariantCulture) + ", " + p.y.ToString("0.#", CultureInfo.InvariantCulture) + ")";

    void ShowAudio()
    {
        foreach (var src in UnityEngine.Object.FindObjectsOfType<AudioSource>())
            if (src.isPlaying && src.clip != null)
                output.AppendLine(src.clip.name + " volume=" + src.volume.ToString("0.##", CultureInfo.InvariantCulture) + (src.loop ? " loop" : ""));
    }
}
