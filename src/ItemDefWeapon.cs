/*
 * Definition for weapon items: it adds a damage type and animation group names, reports itself as
 * a weapon, and prices by weapon type and weight.
 */
using System;
using UnityEngine;

public class ItemDefWeapon : ItemDef {
	public DamageType damageType;
	
	public static string ANIM_CHAIN_DEFAULT = "ChainDefault";
	public static string ANIM_CHAIN_AXE = "ChainAxe";
	public static string ANIM_CHAIN_SWORD = "ChainSword";
	
	public static string ANIM_GROUP_BOW = "Bow";
	public static string ANIM_GROUP_BOW_RIDE = "BowRide";
	public static string ANIM_GROUP_CROSSBOW = "Crossbow";
	public static string ANIM_GROUP_GUN = "Gun";
	public static string ANIM_GROUP_MAGIC = "Magic";
	public static string ANIM_GROUP_MELEE_SPECIAL = "MeleeSpecial";
	public static string ANIM_GROUP_RANGE_SPECIAL = "RangeSpecial";
	

	public string animGroupChain;
	public string animGroupMove;
	
	public ItemDefWeapon(string defId, string name, ItemType type, ItemGrade grade, DamageType damageType) : base (defId, name, type, grade) {
		this.damageType = damageType;
	}

	/// <summary>
	/// An unmatched or null string returns PIERCE, so a failed match cannot be told apart from a
	/// real PIERCE.
	/// </summary>
	public static DamageType convertDamageType(string s) {
		for(DamageType dt=DamageType.PIERCE; dt <= DamageType.LAST; dt++) {
			if(s == dt.ToString()) {
				return dt;
			}
		}
		return DamageType.PIERCE;
	}
	
	/// <summary>
	/// Only melee weapons branch on the attribute; a ranged weapon with BOW, for example, gets
	/// ANIM_CHAIN_DEFAULT. Melee MAGIC returns the group name ANIM_GROUP_MAGIC instead of a chain
	/// name.
	/// </summary>
	public static string getDefaultAnimGroupChain(ItemType type, Attribute.AttributeId attId) {
		if(type == ItemType.WEAPON_MELEE) {
			if(attId == Attribute.AttributeId.BLADE) {
				return ANIM_CHAIN_SWORD;
			}
			else if(attId == Attribute.AttributeId.AXE) {
				return ANIM_CHAIN_AXE;
			}
			else if(attId == Attribute.AttributeId.BLUNT) { //re-using the anim for now
				return ANIM_CHAIN_AXE;
			}
			else if(attId == Attribute.AttributeId.MAGIC) { //re-using the anim for now
				return ANIM_GROUP_MAGIC;
			}
		}
			
		return ANIM_CHAIN_DEFAULT;
	}
	
	public override bool isWeapon() {
		return true;	
	}
	
	/// <summary>
	/// Melee weapons start at 30*power, ranged at 40*power, and every other type, including magic
	/// and ammo, at 50*power. The start is then scaled by 10/weight when weight is nonzero: melee
	/// with power 2 and weight 5 gives 60*2 = 120.
	/// </summary>
	public override int getGoldValue() {
		if(myGoldValue > 0) {
			return myGoldValue;
		}
		
		float initialGoldValue = 0.0f;

		if(type == ItemType.WEAPON_MELEE) {
			initialGoldValue = 30.0f * power;
		}
		else if(type == ItemType.WEAPON_RANGE) {
			initialGoldValue = 40.0f * power;
		}
		else {
			initialGoldValue = 50.0f * power;
		}
		
		if(weight != 0.0f) {
			return (int)(initialGoldValue * (10.0f / weight));
		}
		return (int)initialGoldValue;
	}
	
	public override ItemInstance createItemInstance() {
		return new ItemInstanceMesh(this);
	}
}
