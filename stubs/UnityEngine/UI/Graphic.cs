// Stand-in for Unity's UI Graphic and MaskableGraphic (the engine does not run here).
namespace UnityEngine.UI
{
    /// <summary>
    /// Base of everything drawn on a canvas. Nothing is drawn here: colour and material are only kept.
    /// A Graphic with raycastTarget off (or disabled) does not receive pointer events (see PointerInput).
    /// </summary>
    public abstract class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public Material material;
        public bool raycastTarget = true;

        /// <summary>Art has no size here, so the current size stays.</summary>
        public void SetNativeSize() { }
    }

    public abstract class MaskableGraphic : Graphic { }
}
