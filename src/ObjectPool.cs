using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps instances of a prefab under a parent for reuse. Fetch hands out a free one, making a new
/// one if the pool may grow (otherwise null); Release takes it back.
/// </summary>
public class ObjectPool<T> where T : Component
{
	private T prefab;
	private bool canGrow;
	private bool toggleActive;
	private Transform parent;
	private List<T> freeItems = new List<T>();

	/// <summary>
	/// toggleActive: free instances are kept inactive and activated on Fetch.
	/// </summary>
	public ObjectPool(T prefab, int count, bool canGrow, bool toggleActive, Transform parent)
	{
		this.prefab = prefab;
		this.canGrow = canGrow;
		this.toggleActive = toggleActive;
		this.parent = parent;

		for (int i = 0; i < count; i++)
		{
			Release(Create());
		}
	}

	public T Fetch(Vector3 position, Quaternion rotation)
	{
		T item = null;
		if (freeItems.Count > 0)
		{
			item = freeItems[freeItems.Count - 1];
			freeItems.RemoveAt(freeItems.Count - 1);
		}
		else if (canGrow)
		{
			item = Create();
		}
		else
		{
			return null;
		}

		item.transform.position = position;
		item.transform.rotation = rotation;
		if (toggleActive)
		{
			item.gameObject.SetActive(true);
		}
		return item;
	}

	public void Release(T item)
	{
		if (toggleActive)
		{
			item.gameObject.SetActive(false);
		}
		freeItems.Add(item);
	}

	private T Create()
	{
		T item = Object.Instantiate(prefab) as T;
		item.transform.SetParent(parent, false);
		return item;
	}
}
