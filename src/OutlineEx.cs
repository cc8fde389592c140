using UnityEngine.UI;

/// <summary>
/// Outline drawn around a UI graphic (the jigsaw pieces); width 0 means no outline. Nothing is
/// drawn here, so only the width is kept.
/// </summary>
public class OutlineEx : BaseMeshEffect
{
    public int OutlineWidth { get; set; }

    /// <summary>
    /// Applies the current width; with no mesh to rebuild there is nothing to do.
    /// </summary>
    public void Refresh()
    {
    }
}
