using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The own route of a story character (on the character's root, beside AIStoryControl): the path
/// nodes it walks, whether it walks them back and forth, and whether it sets off by itself at start.
/// AIStoryControl.ScenceStartMove() walks this route; reciprocat also applies to the node lists
/// that scene code hands to ScenceStartMove(list).
/// </summary>
public class AIPathData : MonoBehaviour
{
    public List<GameObject> nodes = new List<GameObject>();
    /// <summary>Back and forth along the nodes; otherwise the walk stops at the last node.</summary>
    public bool reciprocat;
    /// <summary>Starts walking the route when the map starts.</summary>
    public bool autoMove;
}
