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
	/// Spawns a pooled loot container at this collider's center, or at this object's position
	/// when it is already inactive. The prefab must contain a
	/// LootContainer in its children.
	/// </summary>
	public override void onWorldTargetDestroy()
	{
		if (prefabLootContainer!=null) {
			GameObject obj = ObjectPoolMgr.instance.retrieveAutoObject(prefabLootContainer);
			obj.transform.position = gameObject.activeInHierarchy ? collider.bounds.center : transform.position;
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
