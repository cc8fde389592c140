// Stand-in for Unity's UI Image (the engine does not run here).
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Filled }

        public Sprite sprite;
        public Type type = Type.Simple;
        public float fillAmount = 1f;
    }
}
