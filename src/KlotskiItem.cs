using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A Klotski block. woodFiled lists the grid cells it covers as {column, row} (0-based, row 0 at
/// the bottom); isRedWood marks the block to bring out. Drags on the block go to DragMove.
/// </summary>
public class KlotskiItem : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public List<int[]> woodFiled = new List<int[]>();
    public bool isRedWood;

    public void OnBeginDrag(PointerEventData eventData)
    {
        DragMove.Instance.BeginDrag();
    }

    public void OnDrag(PointerEventData eventData)
    {
        DragMove.Instance.Drag(this, eventData.delta);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        DragMove.Instance.EndDrag(this);
    }
}
