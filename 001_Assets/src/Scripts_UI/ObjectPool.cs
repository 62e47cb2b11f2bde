/*
 * Reuses prefab instances: CreatePool registers a prefab with inactive copies, Spawn hands out a
 * pooled copy or a new one and records its prefab, and Recycle deactivates a recorded copy back
 * into that prefab's list. For prefabs without a pool, Spawn just instantiates and Recycle
 * destroys.
 */
using UnityEngine;
using System.Collections.Generic;

public static class ObjectPool
{
	// Inactive instances waiting to be spawned again, by prefab
	static Dictionary<GameObject, List<GameObject>> pooledObjects = new Dictionary<GameObject, List<GameObject>>();
	// The prefab each spawned instance came from
	static Dictionary<GameObject, GameObject> spawnedObjects = new Dictionary<GameObject, GameObject>();

	public static void CreatePool<T>(T prefab, int initialSize) where T : Component
	{
		// A repeat call for the same prefab is ignored, and the pool keeps its first size.
		if (prefab == null || pooledObjects.ContainsKey(prefab.gameObject))
			return;

		List<GameObject> list = new List<GameObject>();
		pooledObjects.Add(prefab.gameObject, list);
		for (int i = 0; i < initialSize; ++i)
		{
			GameObject obj = Object.Instantiate(prefab.gameObject) as GameObject;
			obj.SetActive(false);
			list.Add(obj);
		}
	}

	public static T Spawn<T>(T prefab) where T : Component
	{
		GameObject obj = null;
		List<GameObject> list;
		if (pooledObjects.TryGetValue(prefab.gameObject, out list))
		{
			// Pooled objects may have gone with their scene
			while (obj == null && list.Count > 0)
			{
				// Taken from the end; destroyed copies compare equal to null and are discarded.
				obj = list[list.Count - 1];
				list.RemoveAt(list.Count - 1);
			}
			if (obj == null)
			{
				obj = Object.Instantiate(prefab.gameObject) as GameObject;
			}
			spawnedObjects[obj] = prefab.gameObject;
			obj.SetActive(true);
		}
		else
		{
			// Not recorded, so Recycle will destroy it.
			obj = Object.Instantiate(prefab.gameObject) as GameObject;
		}
		return obj.GetComponent<T>();
	}

	public static void Recycle(GameObject obj)
	{
		GameObject prefab;
		if (spawnedObjects.TryGetValue(obj, out prefab))
		{
			spawnedObjects.Remove(obj);
			obj.SetActive(false);
			pooledObjects[prefab].Add(obj);
		}
		else
		{
			Object.Destroy(obj);
		}
	}
}
