using UnityEngine;

/// <summary>
/// One pooled object and its state: in use, or waiting for a delayed return.
/// </summary>
public class ObjectPoolEntry {

	public GameObject obj;
	public ObjectPool pool;
	public bool inUse;

	// delayed return (ObjectPoolMgr.returnObject with a delay)
	public bool pending;
	public float timeReturn;
	public float timeFade;
	public bool faded;

	public ObjectPoolEntry(ObjectPool pool, GameObject obj) {
		this.pool = pool;
		this.obj = obj;
	}
}
