using UnityEngine;

/// <summary>
/// Maps scene positions onto the UI canvas (UIRoot, seen by the UI camera). rate is the canvas
/// size of one screen pixel (UI units per pixel on each axis); WorldToAnchor gives a scene
/// object's place as a position on the canvas, measured from its centre, for a full-screen panel
/// centred on UIRoot.
/// </summary>
public class UIClickEffectManager : MSingleton<UIClickEffectManager>
{
    public Vector2 rate = Vector2.one;

    private Camera uiCamera;
    private Camera sceneCamera;
    private Transform uiRoot;

    /// <summary>Called for every mission once its map is loaded.</summary>
    public override void Init()
    {
        base.Init();
        GameMainManager main = MSingleton<GameMainManager>.Ins;
        uiCamera = main.mUICamera;
        sceneCamera = main.mSceneMainCamera != null ? main.mSceneMainCamera : Camera.main;
        uiRoot = main.allUIRoot;

        // The UI camera shows 2 * orthographicSize world units over the screen height; UIRoot's
        // scale turns those into canvas units.
        float unitsPerPixel = uiCamera != null ? 2f * uiCamera.orthographicSize / Screen.height : 1f;
        Vector3 scale = uiRoot != null ? uiRoot.lossyScale : Vector3.one;
        rate = new Vector2(unitsPerPixel / (scale.x != 0 ? scale.x : 1f),
            unitsPerPixel / (scale.y != 0 ? scale.y : 1f));
    }

    public Vector2 WorldToAnchor(GameObject go)
    {
        if (sceneCamera == null)
            Init();
        Vector3 screen = sceneCamera.WorldToScreenPoint(go.transform.position);
        if (uiCamera == null || uiRoot == null)
            return new Vector2((screen.x - Screen.width / 2f) * rate.x, (screen.y - Screen.height / 2f) * rate.y);
        Vector3 local = uiRoot.InverseTransformPoint(uiCamera.ScreenToWorldPoint(screen));
        return new Vector2(local.x, local.y);
    }
}
