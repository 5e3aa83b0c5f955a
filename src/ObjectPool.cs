using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Copies of one prefab, kept inactive under the pool manager until retrieved. A pool with
/// autoExpand grows when every copy is in use; without it, retrieve then gives null.
/// </summary>
public class ObjectPool {

	public string name;
	public GameObject prefab;
	public bool autoExpand = false;
	public List<ObjectPoolEntry> list = new List<ObjectPoolEntry>();

	protected Transform tRoot;

	public ObjectPool(string name, GameObject prefab, Transform tRoot) {
		this.name = name;
		this.prefab = prefab;
		this.tRoot = tRoot;
	}

	public ObjectPoolEntry addEntry() {
		ObjectPoolEntry entry = new ObjectPoolEntry(this, createObject());
		list.Add(entry);
		returnEntry(entry);
		return entry;
	}

	protected GameObject createObject() {
		GameObject obj = (GameObject)Object.Instantiate(prefab);
		obj.name = prefab.name;
		return obj;
	}

	public GameObject retrieve() {
		ObjectPoolEntry entry = null;
		foreach (ObjectPoolEntry e in list) {
			if (!e.inUse) {
				entry = e;
				break;
			}
		}
		if (entry == null) {
			if (!autoExpand) {
				return null;
			}
			entry = addEntry();
		}
		// A copy destroyed with a scene object it was attached to is made again.
		if (entry.obj == null) {
			entry.obj = createObject();
			entry.obj.transform.parent = tRoot;
		}
		entry.inUse = true;
		entry.pending = false;
		entry.obj.SetActive(true);
		return entry.obj;
	}

	/// <summary>
	/// Puts the copy back: particles on again if a fade stopped them, parented under the pool
	/// manager, inactive.
	/// </summary>
	public void returnEntry(ObjectPoolEntry entry) {
		entry.inUse = false;
		entry.pending = false;
		if (entry.obj == null) {
			return;
		}
		if (entry.faded) {
			GameUtil.enableAllParticleEffects(entry.obj);
			entry.faded = false;
		}
		entry.obj.transform.parent = tRoot;
		entry.obj.SetActive(false);
	}

	/// <summary>
	/// Returns every copy, in use or not.
	/// </summary>
	public void reset() {
		foreach (ObjectPoolEntry entry in list) {
			returnEntry(entry);
		}
	}

	public ObjectPoolEntry findEntry(GameObject obj) {
		foreach (ObjectPoolEntry entry in list) {
			if (entry.obj == obj) {
				return entry;
			}
		}
		return null;
	}
}
