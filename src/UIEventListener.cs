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

    /// <summary>Set by Remove; such a listener is being destroyed and is neither used nor returned.</summary>
    private bool removed;

    public static UIEventListener Get(GameObject go)
    {
        if (go == null)
        {
            Debug.LogError("UIEventListener.Get: the object is null");
            return null;
        }
        UIEventListener[] listeners = go.GetComponents<UIEventListener>();
        for (int i = 0; i < listeners.Length; i++)
        {
            if (!listeners[i].removed)
                return listeners[i];
        }
        return go.AddComponent<UIEventListener>();
    }

    /// <summary>
    /// Drops the object's listener and all its callbacks at once (the component itself goes at the
    /// end of the frame); a later Get starts a new one.
    /// </summary>
    public static void Remove(GameObject go)
    {
        if (go == null)
            return;
        UIEventListener[] listeners = go.GetComponents<UIEventListener>();
        for (int i = 0; i < listeners.Length; i++)
        {
            UIEventListener listener = listeners[i];
            listener.removed = true;
            listener.onClick = null;
            listener.onPointerDown = null;
            listener.onPointerUp = null;
            listener.onPointerEnter = null;
            Destroy(listener);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!removed && onClick != null)
            onClick(gameObject);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (!removed && onPointerDown != null)
            onPointerDown(gameObject, eventData);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (!removed && onPointerUp != null)
            onPointerUp(gameObject, eventData);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (!removed && onPointerEnter != null)
            onPointerEnter(gameObject, eventData);
    }
}
