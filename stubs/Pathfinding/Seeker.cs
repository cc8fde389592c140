// Stand-in for the A* Pathfinding Project's Seeker (the real package is not available here).
using UnityEngine;

namespace Pathfinding
{
    /// <summary>Path requester; movement here is straight-line, so it only exists to be fetched and enabled/disabled.</summary>
    public class Seeker : MonoBehaviour { }
}
