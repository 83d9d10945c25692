/*
 * A singleton found on the object tagged "Manager", or created from Resources "Manager" when no
 * such object exists. Loaded prefabs are cached in ObjectDictionary under path + filename.
 * LoadPrefab makes a copy, optionally parented, and loads through LoadAsset.Load only on a cache
 * miss. CachePrefab only fills the cache. LoadOnly goes straight to LoadAsset.LoadOnly without
 * caching. Loads run as coroutines on this component.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PrefabLoader : MonoBehaviour
{
	static PrefabLoader instance;
	static Dictionary<string, GameObject> prefabDictionary = new Dictionary<string, GameObject>();

	public static PrefabLoader Instance
	{
		get
		{
			if (instance == null)
			{
				var managerObject = GameObject.FindWithTag("Manager");
				if (managerObject == null)
				{
					var managerRes = Resources.Load<GameObject>("Manager");
					managerObject = Instantiate(managerRes);
				}
				instance = managerObject.GetComponent<PrefabLoader>();
			}
			return instance;
		}
	}

	public Dictionary<string, GameObject> ObjectDictionary = new Dictionary<string, GameObject>();

	GameObject GetCash(string key)
	{
		if (ObjectDictionary.ContainsKey(key))
		{
			return ObjectDictionary[key];
		}

		return null;
	}

	public void LoadPrefab(Transform parent, string path, string filename, Action onEnded = null, Action<GameObject> onLoadEnded = null)
	{
		Action<GameObject> addOrganizeTask = prefab =>
		{
			// Two loads of the same key can both miss the cache while a coroutine is pending, so
			// this check keeps Add from throwing on the second one.
			if (!ObjectDictionary.ContainsKey(path + filename))
			{
				ObjectDictionary.Add(path + filename, prefab);
			}
			var copy = Instantiate(prefab);
			if (parent != null)
			{
				// Passing false keeps the copy's local position, rotation and scale instead of its
				// world placement.
				copy.transform.SetParent(parent, false);
			}
			if (onLoadEnded != null)
			{
				// onLoadEnded receives the new copy before onEnded runs.
				onLoadEnded(copy);
			}
			if (onEnded != null)
			{
				onEnded();
			}
		};

		// On a cache hit the callbacks run before LoadPrefab returns; on a miss they run later
		// from the coroutine.
		var cash = GetCash(path + filename);
		if (cash != null)
		{
			addOrganizeTask(cash);
			return;
		}

		StartCoroutine(
			LoadAsset.Load(path, filename, addOrganizeTask)
			);
	}

	public void LoadOnly<T>(string path, string filename, Action onEnded, Action<T> callback = null)
	{
		StartCoroutine(
			LoadAsset.LoadOnly(path, filename, onEnded, callback)
			);
	}

	/// <summary>
	/// キャッシュする
	/// </summary>
	/// <param name="path"></param>
	/// <param name="filename"></param>
	/// <param name="onEnded"></param>
	public void CachePrefab(string path, string filename, Action onEnded)
	{
		Action<GameObject> addOrganizeTask = prefab =>
		{
			if (!ObjectDictionary.ContainsKey(path + filename))
			{
				ObjectDictionary.Add(path + filename, prefab);
			}
			if (onEnded != null)
			{
				onEnded();
			}
		};

		var cash = GetCash(path + filename);
		if (cash != null)
		{
			addOrganizeTask(cash);
			return;
		}

		StartCoroutine(
				LoadAsset.Load(path, filename, addOrganizeTask)
			);
	}
}
