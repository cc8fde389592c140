using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Pointer callbacks for any UI object. Get adds the component once and returns the same one
/// afterwards. The callbacks are plain delegate fields: "+=" adds a handler, "=" replaces them all.
/// Like every pointer handler, it also receives the events of children that have no handler of
/// their own; the callbacks are always given this listener's object.
/// </summary>
public class UIEventListener : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler
{
    public delegate void VoidBaseDelegate(GameObject go);
    public delegate void PointerDelegate(GameObject go, PointerEventData data);

    public VoidBaseDelegate onClick;
    public PointerDelegate onPointerDown;
    public PointerDelegate onPointerUp;
    public PointerDelegate onPointerEnter;

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null)
            listener = go.AddComponent<UIEventListener>();
        return listener;
    }

    /// <summary>
    /// Destroys the object's listener with its callbacks (at the end of the frame).
    /// </summary>
    public static void Remove(GameObject go)
    {
        Destroy(go.GetComponent<UIEventListener>());
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (onClick != null)
            onClick(gameObject);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (onPointerDown != null)
            onPointerDown(gameObject, eventData);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (onPointerUp != null)
            onPointerUp(gameObject, eventData);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (onPointerEnter != null)
            onPointerEnter(gameObject, eventData);
    }
}
