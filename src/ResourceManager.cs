using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads assets from Resources/&lt;ResType&gt;/&lt;name&gt; and makes instances of prefabs. Recycled
/// instances wait, inactive, under this manager's object and are handed out again by name.
/// </summary>
public class ResourceManager : MSingleton<ResourceManager>
{
    /// <summary>Recycled instances per asset name.</summary>
    private readonly Dictionary<string, List<GameObject>> pool = new Dictionary<string, List<GameObject>>();

    /// <summary>
    /// The asset itself, not an instance; null when there is no such asset. The folder is the
    /// ResType name, e.g. Load&lt;MissionData&gt;(ResType.Data, "MissionData") reads "Data/MissionData".
    /// </summary>
    public T Load<T>(ResType type, string name) where T : Object
    {
        return Resources.Load<T>(type.ToString() + "/" + name);
    }

    /// <summary>
    /// A new scene instance of the prefab, named exactly <paramref name="name"/> (no "(Clone)"),
    /// active or not as the prefab is; the caller sets its parent. With reuse true a recycled
    /// instance of the same name is handed out instead when one is waiting; reuse false always
    /// makes a fresh copy, so its Awake and Start run again (CatVSMouseControl wants its fight
    /// effect to start its particles anew).
    /// </summary>
    public GameObject LoadAndCreatGameObj(ResType type, string name, bool reuse = true)
    {
        GameObject prefab = Load<GameObject>(type, name);
        List<GameObject> list;
        if (reuse && pool.TryGetValue(name, out list) && list.Count > 0)
        {
            GameObject go = list[list.Count - 1];
            list.RemoveAt(list.Count - 1);
            go.transform.SetParent(null, false);
            go.SetActive(prefab.activeSelf);
            return go;
        }

        GameObject instance = Instantiate(prefab);
        instance.name = name;
        return instance;
    }

    /// <summary>
    /// Takes an instance back. By default it is deactivated and kept under this manager for a later
    /// LoadAndCreatGameObj of the same name. With destroy true (the mission map, whose singletons
    /// and listeners must go with it) it is taken off its parent at once, so SceneUIRoot is free
    /// for the next map, and destroyed at the end of the frame.
    /// </summary>
    public void RecycleGameObject(GameObject go, bool destroy = false)
    {
        if (destroy)
        {
            go.transform.SetParent(null);
            Destroy(go);
            return;
        }

        List<GameObject> list;
        if (!pool.TryGetValue(go.name, out list))
        {
            list = new List<GameObject>();
            pool.Add(go.name, list);
        }
        go.SetActive(false);
        go.transform.SetParent(transform, false);
        list.Add(go);
    }
}
