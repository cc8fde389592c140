using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A traffic crossing. Its TrafficOutTigger child reports every car whose tail has left the
/// crossing. For now it only keeps the cars that left.
/// </summary>
public class TrafficLightControl : MonoBehaviour
{
    public TrafficLightType lightType;

    private readonly List<GameObject> carsOut = new List<GameObject>();

    /// <summary>
    /// A car (its root object) left the crossing; each car is counted once.
    /// </summary>
    public void UpdateCarOut(GameObject car)
    {
        if (car == null || carsOut.Contains(car))
            return;
        carsOut.Add(car);
    }

    public int CarOutCount
    {
        get { return carsOut.Count; }
    }
}
