/// <summary>
/// Three traffic light kinds: one for people and two for cars.
/// </summary>
public enum TrafficLightType
{
    traffic_people,
    traffic_car1,
    traffic_car2
}
