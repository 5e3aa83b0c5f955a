using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loot table with a gold range and independent item rolls.
/// </summary>
public class LootDef : DataDef {
	public string id;
	
	public int minGold;
	public int maxGold;
	
	public List<LootItemDef> listLootItems = new List<LootItemDef>();
	
	public LootDef(string id, int minGold, int maxGold) {
		this.id = id;
		this.minGold = minGold;
		this.maxGold = maxGold;
	}
	
	public void addLootItemDef(LootItemDef def) {
		listLootItems.Add(def);
	}
	
	//Picks random loot items to drop, returns them as a list of ItemDef ids
	public List<string> generateLootItemDefs() {
		List<string> itemDropList = new List<string>();

		//Running item drops
		foreach(LootItemDef def in listLootItems) {
			// Range(0,100) yields 0..99, so a chance of 100 always drops and 0 never does.
			if(UnityEngine.Random.Range(0,100) < def.percentChance) {
				if(def.itemDefIds.Count > 0) {
					// An entry with no alternatives drops nothing even when its roll succeeds.
					for(int i = 0; i < def.quantity; i++) {
						itemDropList.Add(def.itemDefIds[UnityEngine.Random.Range(0, def.itemDefIds.Count)]);	
					}
				}
			}
		}
		
		return itemDropList;
	}

	//returns a random amount of gold
	public int generateGold() {
		return (int)((float)UnityEngine.Random.Range(minGold, maxGold+1) * GameActorPlayer.instance.attMgr.getAttributeValueAsPercentFactor(Attribute.AttributeId.GOLD_BONUS));
	}
}
