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

    /// <summary>Called for every mission once its map is loaded.</summary>
    public override void Init()
    {
        base.Init();
        GameMainManager main = MSingleton<GameMainManager>.Ins;
        // The UI camera shows 2 * orthographicSize world units over the screen height; UIRoot's
        // scale turns those into canvas units.
        float unitsPerPixel = 2f * main.mUICamera.orthographicSize / Screen.height;
        Vector3 scale = main.allUIRoot.lossyScale;
        rate = new Vector2(unitsPerPixel / scale.x, unitsPerPixel / scale.y);
    }

    public Vector2 WorldToAnchor(GameObject go)
    {
        GameMainManager main = MSingleton<GameMainManager>.Ins;
        Vector3 screen = main.mSceneMainCamera.WorldToScreenPoint(go.transform.position);
        Vector3 local = main.allUIRoot.InverseTransformPoint(main.mUICamera.ScreenToWorldPoint(screen));
        return new Vector2(local.x, local.y);
    }
}
