using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads assets from Resources/&lt;ResType&gt;/&lt;name&gt; and makes instances of prefabs. Recycled
/// instances wait, inactive, under this manager's object and are handed out again by name.
/// </summary>
public class ResourceManager : MSingleton<ResourceManager>
{
    /// <summary>Recycled instances per asset key ("Type/name").</summary>
    private Dictionary<string, List<GameObject>> pool;
    /// <summary>Asset key of every instance made here, by instance id.</summary>
    private Dictionary<int, string> instanceKeys;

    public override void Init()
    {
        base.Init();
        EnsureTables();
    }

    private void EnsureTables()
    {
        if (pool == null)
            pool = new Dictionary<string, List<GameObject>>();
        if (instanceKeys == null)
            instanceKeys = new Dictionary<int, string>();
    }

    /// <summary>
    /// The asset itself, not an instance; null when there is no such asset. The folder is the
    /// ResType name, e.g. Load&lt;MissionData&gt;(ResType.Data, "MissionData") reads "Data/MissionData".
    /// </summary>
    public T Load<T>(ResType type, string name) where T : Object
    {
        T asset = Resources.Load<T>(type.ToString() + "/" + name);
        if (asset == null)
            Debug.LogError("ResourceManager: no asset " + type + "/" + name);
        return asset;
    }

    /// <summary>
    /// A new scene instance of the prefab, named exactly <paramref name="name"/> (no "(Clone)"),
    /// active or not as the prefab is; the caller sets its parent. With reuse true a recycled
    /// instance of the same asset is handed out instead when one is waiting; reuse false always
    /// makes a fresh copy, so its Awake and Start run again (CatVSMouseControl wants its fight
    /// effect to start its particles anew). Null when the prefab is missing.
    /// </summary>
    public GameObject LoadAndCreatGameObj(ResType type, string name, bool reuse = true)
    {
        EnsureTables();
        string key = type.ToString() + "/" + name;
        GameObject prefab = Load<GameObject>(type, name);

        if (reuse)
        {
            List<GameObject> list;
            if (pool.TryGetValue(key, out list))
            {
                while (list.Count > 0)
                {
                    GameObject go = list[list.Count - 1];
                    list.RemoveAt(list.Count - 1);
                    // An instance destroyed while waiting (Engine reset, Destroy by a caller) is dropped.
                    if (go == null)
                        continue;
                    go.transform.SetParent(null, false);
                    go.name = name;
                    go.SetActive(prefab == null || prefab.activeSelf);
                    return go;
                }
            }
        }

        if (prefab == null)
            return null;
        GameObject obj = Instantiate(prefab);
        obj.name = name;
        instanceKeys[obj.GetInstanceID()] = key;
        return obj;
    }

    /// <summary>
    /// Takes an instance back. By default it is deactivated and kept under this manager for a later
    /// LoadAndCreatGameObj of the same asset. With destroy true (the mission map, whose singletons
    /// and listeners must go with it) it is taken off its parent at once, so SceneUIRoot is free
    /// for the next map, and destroyed at the end of the frame.
    /// </summary>
    public void RecycleGameObject(GameObject go, bool destroy = false)
    {
        if (go == null)
            return;
        EnsureTables();
        string key;
        if (!instanceKeys.TryGetValue(go.GetInstanceID(), out key))
            key = "?/" + go.name;

        if (destroy)
        {
            instanceKeys.Remove(go.GetInstanceID());
            go.transform.SetParent(null);
            Destroy(go);
            return;
        }

        List<GameObject> list;
        if (!pool.TryGetValue(key, out list))
        {
            list = new List<GameObject>();
            pool.Add(key, list);
        }
        if (list.Contains(go))
            return;
        go.SetActive(false);
        go.transform.SetParent(transform, false);
        list.Add(go);
    }
}
