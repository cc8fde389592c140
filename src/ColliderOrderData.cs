/*
 * Attaches an OrderLayerType value to a GameObject through a public, inspector-editable field.
 */
using UnityEngine;
using UnityEngine.AI;
public class ColliderOrderData : MonoBehaviour
{
    public OrderLayerType orderLayerType;
}
