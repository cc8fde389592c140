// Stand-in for Unity's UI BaseMeshEffect (the engine does not run here).
namespace UnityEngine.UI
{
    /// <summary>No meshes are built here, so a mesh effect only has to exist.</summary>
    public abstract class BaseMeshEffect : MonoBehaviour { }
}
