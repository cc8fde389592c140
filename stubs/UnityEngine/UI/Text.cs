// Stand-in for Unity's UI Text (the engine does not run here).
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        private string m_Text = "";

        public Font font;

        /// <summary>Null is kept as "".</summary>
        public string text { get => m_Text; set => m_Text = value ?? ""; }
    }
}
