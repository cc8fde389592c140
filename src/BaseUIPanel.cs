using UnityEngine;

/// <summary>
/// Base of every UI panel. UIManager builds a panel once (OnCreat), then calls Open(args) on each
/// open and Close() on each close; Release runs when the panel object is destroyed.
/// </summary>
public class BaseUIPanel : MonoBehaviour
{
    /// <summary>Set by UIManager: opened through it and not closed since.</summary>
    internal bool isOpen;

    /// <summary>
    /// Runs once, right after the panel is built and before its first Open; subclasses look up
    /// their children and register listeners here.
    /// </summary>
    public virtual void OnCreat()
    {
    }

    /// <summary>
    /// Shows the panel: activates it and draws it above its siblings in its layer.
    /// </summary>
    public virtual void Open()
    {
        gameObject.SetActive(true);
        transform.SetAsLastSibling();
    }

    /// <summary>
    /// What UIManager calls with the arguments of UIManager.Open; by default it ignores them and
    /// calls Open().
    /// </summary>
    public virtual void Open(params object[] objs)
    {
        Open();
    }

    /// <summary>
    /// Hides the panel. UIManager hides it too, so an override that skips the base still closes.
    /// </summary>
    public virtual void Close()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Clean-up hook, called when the panel object is destroyed.
    /// </summary>
    protected virtual void Release()
    {
    }

    private void OnDestroy()
    {
        Release();
    }

    /// <summary>
    /// Click handler for the panel's buttons (UIEventListener.Get(btn).onClick += OnEventListener).
    /// The base does nothing; subclasses compare obj with their buttons.
    /// </summary>
    public virtual void OnEventListener(GameObject obj)
    {
    }

    /// <summary>
    /// The child at the path (Transform.Find from the panel), or null.
    /// </summary>
    public GameObject GetGameObject(string path)
    {
        Transform trans = transform.Find(path);
        return trans != null ? trans.gameObject : null;
    }

    /// <summary>
    /// Component T of the child at the path (Transform.Find from the panel); null when the path or
    /// the component is missing.
    /// </summary>
    public T GetComponent<T>(string path) where T : Component
    {
        Transform trans = transform.Find(path);
        if (trans == null)
            return null;
        return trans.GetComponent<T>();
    }
}
