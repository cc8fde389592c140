// Stand-in for Unity's UI BaseMeshEffect and VertexHelper (the engine does not run here).
namespace UnityEngine.UI
{
    /// <summary>No meshes are built here, so ModifyMesh is never called by the stand-in.</summary>
    public class VertexHelper { }

    public abstract class BaseMeshEffect : MonoBehaviour
    {
        protected Graphic graphic => GetComponent<Graphic>();
        public virtual void ModifyMesh(VertexHelper vh) { }
    }
}
