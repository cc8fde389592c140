/*
 * Adds lookups by path for mini-game controllers: each helper resolves a child with Transform.Find
 * under the given parent and returns null when the parent or the child is missing, and the
 * one-argument overloads search under this object's own transform.
 */
using UnityEngine;
using UnityEngine.UI;
public class LittleGameCtrlUIBase : LittleGameCtrlBase
{

	#region Utils
	public GameObject GetGameObject(string path, Transform parent)
	{
		Transform trans = GetTransform(path, parent);
		return trans != null ? trans.gameObject : null;
	}

	public GameObject GetGameObject(string path)
	{
		return GetGameObject(path, transform);
	}

	public Transform GetTransform(string path, Transform parent)
	{
		return parent != null ? parent.Find(path) : null;
	}

	public Transform GetTransform(string path)
	{
		return GetTransform(path, transform);
	}

	/// <summary>
	/// Gives null both when the path is not found and when the found object has no T.
	/// </summary>
	public T GetComponent<T>(string path, Transform parent) where T : Component
	{
		Transform trans = GetTransform(path, parent);
		if (trans != null)
		{
			return trans.GetComponent<T>();
		}

		return default(T);
	}

	public T GetComponent<T>(string path) where T : Component
	{
		return GetComponent<T>(path,transform);
	}
	#endregion Utils
}
