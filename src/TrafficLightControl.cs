using UnityEngine;

/// <summary>
/// A crossing and its light, the parent of a TrafficOutTigger. The lights are its children named
/// after TrafficLightType (traffic_people, traffic_car1, traffic_car2); the one of lightType is on.
/// A car light stays on until a car's tail has left the crossing (UpdateCarOut): the crossing is
/// then clear, so the people may cross for peopleTime seconds, after which the other road's cars
/// get the light.
/// </summary>
public class TrafficLightControl : MonoBehaviour
{
    public TrafficLightType lightType = TrafficLightType.traffic_car1;
    public float peopleTime = 3f;

    private TrafficLightType nextCarLight;

    private void Awake()
    {
        SetLight(lightType);
    }

    /// <summary>A car (its root object) has left the crossing.</summary>
    public void UpdateCarOut(GameObject car)
    {
        if (lightType == TrafficLightType.traffic_people)
            return;

        nextCarLight = lightType == TrafficLightType.traffic_car1 ? TrafficLightType.traffic_car2 : TrafficLightType.traffic_car1;
        SetLight(TrafficLightType.traffic_people);
        Invoke("CarsGo", peopleTime);
    }

    private void CarsGo()
    {
        SetLight(nextCarLight);
    }

    private void SetLight(TrafficLightType type)
    {
        lightType = type;
        foreach (TrafficLightType light in System.Enum.GetValues(typeof(TrafficLightType)))
            transform.Find(light.ToString()).gameObject.SetActive(light == type);
    }
}
