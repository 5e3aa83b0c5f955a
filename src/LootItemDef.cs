using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One loot roll: with percentChance out of 100 it drops quantity items, each picked independently
/// from the alternatives.
/// </summary>
public class LootItemDef : DataDef {
	public int quantity;
	public int percentChance;
	
	//split into many lists to handle alternatives, this is a list of each
	//alternative item to drop. choose one random item any time this gets rolled
	public List<string> itemDefIds = new List<string>();
	
	public LootItemDef() {
		quantity = 1;
		percentChance = 100;
	}
	
	/// <summary>
	/// Defaults to quantity 1 and a guaranteed drop.
	/// </summary>
	public LootItemDef(string itemDefId) {
		addItemDefId(itemDefId);
		quantity = 1;
		percentChance = 100;
	}
	
	public LootItemDef(string itemDefId, int percentChance) {
		addItemDefId(itemDefId);
		quantity = 1;
		this.percentChance = percentChance;
	}
	
	public void addItemDefId(string id) {
		itemDefIds.Add(id);	
	}
}
