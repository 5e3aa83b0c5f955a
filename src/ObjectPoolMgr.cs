using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Named pools of reusable objects. Pools are made from a prefab (createObjectPool, ensurePool)
/// or on first use from a resource path or prefab (retrieveAutoObject). Retrieving activates a
/// copy; returning deactivates it and parents it back under this object, at once or after a
/// delay. During a delay the copy's particles stop emitting once fadeTime has passed.
/// </summary>
public class ObjectPoolMgr : MonoBehaviour {

	public static ObjectPoolMgr instance;

	protected Dictionary<string, ObjectPool> dictPools = new Dictionary<string, ObjectPool>();
	protected List<ObjectPoolEntry> listPending = new List<ObjectPoolEntry>();

	void Awake() {
		instance = this;
	}

	/// <summary>
	/// Pools are shared by name: asking again for an existing name gives the existing pool.
	/// </summary>
	public ObjectPool createObjectPool(string name, GameObject prefab, int size) {
		ObjectPool pool;
		if (dictPools.TryGetValue(name, out pool)) {
			return pool;
		}
		pool = new ObjectPool(name, prefab, transform);
		for (int i = 0; i < size; i++) {
			pool.addEntry();
		}
		dictPools.Add(name, pool);
		return pool;
	}

	public bool hasPool(string name) {
		return dictPools.ContainsKey(name);
	}

	public ObjectPool getObjectPool(string name) {
		ObjectPool pool;
		dictPools.TryGetValue(name, out pool);
		return pool;
	}

	/// <summary>
	/// A growing pool named after the prefab, unless one exists.
	/// </summary>
	public void ensurePool(GameObject prefab) {
		if (prefab != null && !hasPool(prefab.name)) {
			createObjectPool(prefab.name, prefab, 1).autoExpand = true;
		}
	}

	/// <summary>
	/// Null when there is no such pool or it is used up and does not grow.
	/// </summary>
	public GameObject retrieveObject(string poolName) {
		ObjectPool pool = getObjectPool(poolName);
		if (pool == null) {
			LogMgr.log(MyGameMgr.LOG_SYSTEM, "No object pool: " + poolName);
			return null;
		}
		return pool.retrieve();
	}

	/// <summary>
	/// Retrieves from a growing pool named after the resource path, made on first use from
	/// Resources.Load(resourcePath).
	/// </summary>
	public GameObject retrieveAutoObject(string resourcePath) {
		if (!hasPool(resourcePath)) {
			GameObject prefab = Resources.Load(resourcePath) as GameObject;
			createObjectPool(resourcePath, prefab, 1).autoExpand = true;
		}
		return retrieveObject(resourcePath);
	}

	public GameObject retrieveAutoObject(GameObject prefab) {
		ensurePool(prefab);
		return retrieveObject(prefab.name);
	}

	protected ObjectPoolEntry findEntry(GameObject obj) {
		foreach (ObjectPool pool in dictPools.Values) {
			ObjectPoolEntry entry = pool.findEntry(obj);
			if (entry != null) {
				return entry;
			}
		}
		return null;
	}

	/// <summary>
	/// An object that no pool holds is only deactivated.
	/// </summary>
	public void returnObject(GameObject obj) {
		ObjectPoolEntry entry = findEntry(obj);
		if (entry != null) {
			entry.pool.returnEntry(entry);
		}
		else {
			obj.SetActive(false);
		}
	}

	public void returnObject(GameObject obj, float delay) {
		returnObject(obj, delay, delay);
	}

	/// <summary>
	/// Leaves the object where it is in the world, detached from its parent, and returns it after
	/// delay seconds; its particles stop at fadeTime.
	/// </summary>
	public void returnObject(GameObject obj, float delay, float fadeTime) {
		obj.transform.parent = transform;
		addPending(obj, delay, fadeTime);
	}

	/// <summary>
	/// Like returnObject with a delay, but the object keeps its parent (and follows it) until it
	/// is returned.
	/// </summary>
	public void returnObjectSaveParent(GameObject obj, float delay, float fadeTime) {
		addPending(obj, delay, fadeTime);
	}

	protected void addPending(GameObject obj, float delay, float fadeTime) {
		ObjectPoolEntry entry = findEntry(obj);
		if (entry == null) {
			entry = new ObjectPoolEntry(null, obj);
		}
		entry.timeReturn = Time.time + delay;
		entry.timeFade = Time.time + fadeTime;
		if (!entry.pending) {
			entry.pending = true;
			listPending.Add(entry);
		}
	}

	protected void returnEntry(ObjectPoolEntry entry) {
		entry.pending = false;
		if (entry.pool != null) {
			entry.pool.returnEntry(entry);
		}
		else if (entry.obj != null) {
			entry.obj.SetActive(false);
		}
	}

	/// <summary>
	/// Returns every object waiting for a delayed return now (before a scene change).
	/// </summary>
	public void returnAllPending() {
		foreach (ObjectPoolEntry entry in listPending) {
			if (entry.pending) {
				returnEntry(entry);
			}
		}
		listPending.Clear();
	}

	void Update() {
		for (int i = listPending.Count - 1; i >= 0; i--) {
			ObjectPoolEntry entry = listPending[i];
			if (!entry.pending) {
				// retrieved or returned in the meantime
				listPending.RemoveAt(i);
			}
			else if (Time.time >= entry.timeReturn) {
				listPending.RemoveAt(i);
				returnEntry(entry);
			}
			else if (!entry.faded && Time.time >= entry.timeFade && entry.obj != null) {
				GameUtil.disableAllParticleEffects(entry.obj);
				entry.faded = true;
			}
		}
	}

	/// <summary>
	/// The topmost object above obj, not counting this manager, under which pooled objects rest.
	/// </summary>
	public static GameObject findRootObject(GameObject obj) {
		Transform t = obj.transform;
		while (t.parent != null && (instance == null || t.parent != instance.transform)) {
			t = t.parent;
		}
		return t.gameObject;
	}
}
