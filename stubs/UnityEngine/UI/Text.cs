// Stand-in for Unity's UI Text (the engine does not run here).
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField] private string m_Text = "";

        public Font font;
        public int fontSize = 14;

        /// <summary>Null is kept as "".</summary>
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
    }
}
