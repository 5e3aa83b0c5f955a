/*
 * Definition for armor items: isArmor returns true, and getGoldValue prices by type alone, with
 * shields at 30 and other armor at 100 per point of power, ignoring weight.
 */
using UnityEngine;

public class ItemDefArmor : ItemDef {
	
	public ItemDefArmor(string defId, string name, ItemType type, ItemGrade grade) : base (defId, name, type, grade) {
		
	}
	
	public override ItemInstance createItemInstance() {
		return new ItemInstanceMesh(this);
	}
	
	public override bool isArmor() {
		return true;
	}
	
	public override int getGoldValue() {
		if(myGoldValue > 0) {
			return myGoldValue;
		}
		
		float initialGoldValue = 0.0f;

		if(type == ItemType.SHIELD) {
			initialGoldValue = 30.0f * power;
		}
		else {
			initialGoldValue = 100.0f * power;
		}

		return (int)initialGoldValue;
	}
	
}
