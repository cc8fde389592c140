/*
 * Reports a car leaving the zone: when a collider named "CarTail" exits this trigger, the object
 * two levels above that collider goes to the parent's TrafficLightControl. Other colliders are
 * ignored.
 */
using UnityEngine;

public class TrafficOutTigger : MonoBehaviour
{
    private TrafficLightControl trafficLightControl;

    private void Awake()
    {
        trafficLightControl = transform.parent.GetComponent<TrafficLightControl>();
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.name.Equals("CarTail"))
        {
            if (trafficLightControl == null)
                return;
            trafficLightControl.UpdateCarOut(collision.transform.parent.parent.gameObject);
        }
    }
}
