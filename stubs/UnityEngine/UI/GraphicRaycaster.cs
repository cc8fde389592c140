// Stand-in for Unity's UI GraphicRaycaster (the engine does not run here).
namespace UnityEngine.UI
{
    /// <summary>Only its enabled flag matters: disabled, it blocks pointer events for its object and
    /// everything below it (see PointerInput).</summary>
    public class GraphicRaycaster : MonoBehaviour { }
}
