/*
 * Keeps a static registry of loot tables keyed by id and, as a component, creates the object pool
 * for loot containers when it starts.
 */
using UnityEngine;
using System.Collections.Generic;

public class LootDefMgr : MonoBehaviour {
	public static string[] resourceFiles = new string[] { "lootEnemy", "lootFriendly", "lootChest", "lootMerchant" };
	public static string POOL_LOOT_CONTAINER = "LootContainer";
	
	private static Dictionary<string, LootDef> dictLootDef = new Dictionary<string, LootDef>();
	
	public static void clearDefs() {
		dictLootDef.Clear();
	}

	/// <summary>
	/// Loads the LootContainer prefab from Resources and builds a pool of 3 with autoExpand on;
	/// ObjectPoolMgr.instance must already exist.
	/// </summary>
	private void Start () {
		GameObject prefabLootContainer = Resources.Load("Prefabs/LootContainer") as GameObject;
		ObjectPool opool = ObjectPoolMgr.instance.createObjectPool(POOL_LOOT_CONTAINER, prefabLootContainer, 3);
		opool.autoExpand = true;
		opool.reset();
	}
	
	//DEPRECATED in favor of xml files
	public static void createCustomLootDefs() {
		LootDef ldef = new LootDef("Empty", 0, 0);
		addLootDef(ldef);
		
		ldef = new LootDef("All", 100, 100);
		addLootDef(ldef);
	
		ldef = new LootDef("Furnishings", 0, 0);
		ItemDefMgr.fillByType(ldef, ItemDef.ItemType.FURNITURE);
		addLootDef(ldef);
	}
	
	public static void addLootDef(LootDef def) {
		if(dictLootDef.ContainsKey(def.id)) {
			UnityEngine.MonoBehaviour.print("Loot definition already exists for Loot " + def.id);
			return;
		}
		
		dictLootDef.Add(def.id, def);
	}
	
	/// <summary>
	/// Unlike the other managers' getters, an unknown id throws KeyNotFoundException here instead
	/// of returning null.
	/// </summary>
	public static LootDef getLootDef(string id) {
		if(id == null || id == string.Empty) {
			return null;
		}

		return dictLootDef[id];
	}
	
	/// <summary>
	/// Returns false at the first item id that ItemDefMgr cannot resolve, and getItemDef prints
	/// that id; item definitions must be loaded before this check.
	/// </summary>
	public static bool verifyLootItems() {
		foreach(KeyValuePair<string,LootDef> pair in dictLootDef) {
			foreach(LootItemDef lid in pair.Value.listLootItems) {
				foreach(string id in lid.itemDefIds) {
					ItemDef idef = ItemDefMgr.getItemDef(id);
					if(idef == null) {
						return false;	
					}			
				}
			}
		}
		return true;
	}
}
