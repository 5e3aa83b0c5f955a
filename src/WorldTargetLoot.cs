using UnityEngine;

public class WorldTargetLoot : WorldTargetListener 
{
	public GameObject prefabLootContainer;
	public string lootId;
	
	private void Awake()
	{
		WorldTarget wt = GetComponent<WorldTarget>();
		wt.addListener(this);
	}
	
	/// <summary>
	/// Spawns a pooled loot container at this object's position: the target is already inactive
	/// when its listeners hear of the destroy, so its collider has no bounds. The prefab must
	/// contain a LootContainer in its children.
	/// </summary>
	public override void onWorldTargetDestroy()
	{
		if (prefabLootContainer!=null) {
			GameObject obj = ObjectPoolMgr.instance.retrieveAutoObject(prefabLootContainer);
			obj.transform.position = transform.position;
			LootContainer lootContainer = obj.GetComponentInChildren<LootContainer>();
			lootContainer.lootId = lootId;
			lootContainer.generateContents();
			if (obj.rigidbody!=null) {
				// Upward impulse of 1 so the container pops out.
				obj.rigidbody.AddForce(Vector3.up, ForceMode.Impulse);
			}
		}
	}
	
}
