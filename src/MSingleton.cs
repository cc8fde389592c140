using UnityEngine;

/// <summary>
/// Scene singleton. Ins finds the instance already in the scene (so inspector-set fields on a scene
/// object are kept), otherwise makes a new GameObject named after T. The null check is Unity's, so
/// an instance destroyed with its map is found or made again. Ins never calls Init: the owners call
/// it explicitly, in order.
/// </summary>
public class MSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T ins;

    public static T Ins
    {
        get
        {
            if (ins == null)
            {
                ins = FindObjectOfType<T>();
                if (ins == null)
                {
                    ins = new GameObject(typeof(T).Name).AddComponent<T>();
                }
            }
            return ins;
        }
    }

    public virtual void Init()
    {
    }
}
