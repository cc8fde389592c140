using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Opens and closes the UI panels. Each panel is built once from the UI asset named after its
/// PanelName, kept, and shown again on later opens. Panels sit in three layer roots under UIRoot:
/// "Bottom", "Middle" and "Top" (drawn in that order); inside a layer the latest open draws on top.
/// </summary>
public class UIManager : MSingleton<UIManager>
{
    private Transform bottomRoot;
    private Transform middleRoot;
    private Transform topRoot;

    private Dictionary<PanelName, BaseUIPanel> panels = new Dictionary<PanelName, BaseUIPanel>();
    /// <summary>Open panels, oldest first.</summary>
    private List<PanelName> openOrder = new List<PanelName>();

    public override void Init()
    {
        base.Init();
        Transform uiRoot = MSingleton<GameMainManager>.Ins.allUIRoot;
        bottomRoot = CreateLayerRoot(uiRoot, "Bottom");
        middleRoot = CreateLayerRoot(uiRoot, "Middle");
        topRoot = CreateLayerRoot(uiRoot, "Top");
    }

    private static Transform CreateLayerRoot(Transform uiRoot, string rootName)
    {
        Transform t = new GameObject(rootName).transform;
        t.SetParent(uiRoot, false);
        return t;
    }

    private Transform LayerRoot(PanelRootLv lv)
    {
        if (lv == PanelRootLv.Middle)
            return middleRoot;
        if (lv == PanelRootLv.Top)
            return topRoot;
        return bottomRoot;
    }

    private int LayerIndex(BaseUIPanel panel)
    {
        Transform parent = panel.transform.parent;
        if (parent == topRoot)
            return 2;
        if (parent == middleRoot)
            return 1;
        return 0;
    }

    /// <summary>
    /// Opens the panel in the Bottom layer; see the overload with a layer.
    /// </summary>
    public BaseUIPanel Open(PanelName name, params object[] args)
    {
        return Open(name, PanelRootLv.None, args);
    }

    /// <summary>
    /// Builds the panel on first use (OnCreat runs once then), moves it into the layer (None means
    /// Bottom), marks it open and most recent, then calls its Open(args), also when it was open
    /// already. The arguments are handed over flat (an explicit null array stays null).
    /// </summary>
    public BaseUIPanel Open(PanelName name, PanelRootLv lv, params object[] args)
    {
        Transform layer = LayerRoot(lv);
        BaseUIPanel panel = GetOrCreate(name, layer);
        if (panel.transform.parent != layer)
            panel.transform.SetParent(layer, false);

        openOrder.Remove(name);
        openOrder.Add(name);
        panel.isOpen = true;
        panel.Open(args);
        return panel;
    }

    private BaseUIPanel GetOrCreate(PanelName name, Transform layer)
    {
        BaseUIPanel panel;
        if (panels.TryGetValue(name, out panel))
            return panel;

        GameObject prefab = MSingleton<ResourceManager>.Ins.Load<GameObject>(ResType.UI, name.ToString());
        GameObject go = Instantiate(prefab, layer);
        go.name = name.ToString();
        panel = go.GetComponent<BaseUIPanel>();
        panels.Add(name, panel);
        panel.OnCreat();
        return panel;
    }

    /// <summary>
    /// Hides an open panel: it is marked closed, its Close() runs, and its object is deactivated
    /// even when that Close does not call the base (TipBoxPanel). A panel that is not open, or was
    /// never built, is left alone, so Close(name) is safe to call speculatively (QuitMission does).
    /// The panel is kept for the next Open; see CloseWithDestroy to drop it.
    /// <paramref name="b"/> changes nothing here: callers pass false where they switch screens
    /// themselves right after, and there is no close transition that could tell the two apart.
    /// </summary>
    public void Close(PanelName name, bool b = true)
    {
        BaseUIPanel panel;
        if (!panels.TryGetValue(name, out panel))
            return;
        bool wasOpen = IsPanelOpen(name);
        panel.isOpen = false;
        openOrder.Remove(name);
        if (!wasOpen)
            return;

        panel.Close();
        // The panel's Close may have opened it again (a story chained to the next one).
        if (!panel.isOpen)
            panel.gameObject.SetActive(false);
    }

    public void CloseIfOpen(PanelName name)
    {
        if (IsPanelOpen(name))
            Close(name);
    }

    /// <summary>
    /// Closes the panel if it is open and destroys it (end of this frame); the next Open builds it
    /// again from the asset.
    /// </summary>
    public void CloseWithDestroy(PanelName name)
    {
        BaseUIPanel panel;
        if (!panels.TryGetValue(name, out panel))
            return;
        Close(name);
        panels.Remove(name);
        Destroy(panel.gameObject);
    }

    /// <summary>
    /// True while the panel is opened through this manager, not closed since, and its object is
    /// active.
    /// </summary>
    public bool IsPanelOpen(PanelName name)
    {
        BaseUIPanel panel;
        return panels.TryGetValue(name, out panel) && panel.isOpen && panel.gameObject.activeSelf;
    }

    /// <summary>
    /// True when the panel is open and drawn above every other open panel: the highest layer wins,
    /// and within a layer the most recently opened one.
    /// </summary>
    public bool IsTop(PanelName name)
    {
        if (!IsPanelOpen(name))
            return false;
        PanelName top = PanelName.None;
        int topLayer = -1;
        for (int i = 0; i < openOrder.Count; i++)
        {
            PanelName one = openOrder[i];
            if (!IsPanelOpen(one))
                continue;
            int layer = LayerIndex(panels[one]);
            if (layer >= topLayer)
            {
                topLayer = layer;
                top = one;
            }
        }
        return top == name;
    }
}
