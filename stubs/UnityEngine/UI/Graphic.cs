// Stand-in for Unity's UI Graphic and MaskableGraphic (the engine does not run here).
namespace UnityEngine.UI
{
    /// <summary>
    /// Base of everything drawn on a canvas. Nothing is drawn here: colour and material are only kept.
    /// A Graphic with raycastTarget off (or disabled) does not receive pointer events (see PointerInput).
    /// </summary>
    public abstract class Graphic : MonoBehaviour
    {
        [SerializeField] protected Color m_Color = Color.white;
        [SerializeField] protected Material m_Material;
        [SerializeField] protected bool m_RaycastTarget = true;

        public virtual Color color { get => m_Color; set => m_Color = value; }
        public virtual Material material { get => m_Material; set => m_Material = value; }
        public virtual bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }
        public RectTransform rectTransform => transform as RectTransform;

        /// <summary>Art has no size here, so the current size stays.</summary>
        public virtual void SetNativeSize() { }
    }

    public abstract class MaskableGraphic : Graphic { }
}
