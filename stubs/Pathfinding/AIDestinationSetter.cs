// Stand-in for the A* Pathfinding Project's AIDestinationSetter (the real package is not available here).
using UnityEngine;

namespace Pathfinding
{
    /// <summary>Gives the AILerp on the same object its destination (target.position, read each frame while enabled).</summary>
    public class AIDestinationSetter : MonoBehaviour
    {
        public Transform target;
    }
}
