using UnityEngine.UI;

/// <summary>
/// Outline drawn around a UI graphic (the jigsaw pieces); width 0 means no outline. Nothing is
/// drawn here, so only the width is kept.
/// </summary>
public class OutlineEx : BaseMeshEffect
{
    public int outlineWidth = 1;

    public int OutlineWidth
    {
        get { return outlineWidth; }
        set { outlineWidth = value < 0 ? 0 : value; }
    }

    /// <summary>
    /// Applies the current width; with no mesh to rebuild there is nothing more to do.
    /// </summary>
    public void Refresh()
    {
    }
}
