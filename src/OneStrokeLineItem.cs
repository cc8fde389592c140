/*
 * Marks a drawn connector's orientation; the controller sets only its type.
 */
using UnityEngine.EventSystems;
using UnityEngine;

public class OneStrokeLineItem : MonoBehaviour
{
    public OneStrokeGameCtrl.LineType type;
    public OneStrokeGameItem start;
    public OneStrokeGameItem end;
}
