/*
 * Holds the fixed data for one item definition and derives values from it: the gold price, the
 * icon id, the category, and whether the item can be stacked, linked, destroyed or enhanced.
 * Subclasses override isWeapon, isArmor, getGoldValue and createItemInstance, and the methods here
 * call these overrides. For example, isLinkable goes through isWeapon. The add methods create
 * their list or dictionary on first use, so those fields can be null until something is added.
 * isDestroyable reads quest state from GameActorPlayer.instance when questId is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ItemDef : DataDef {
	/// <summary>
	/// The order of these members matters: getCategory and ItemDefMgr.getEquipSlotFromItemType
	/// compare with &lt;=, so inserting or moving a member shifts which types count as weapons or
	/// armor.
	/// </summary>
	public enum ItemType {
		NONE,
		WEAPON_MELEE,
		WEAPON_RANGE,
		WEAPON_MAGIC,
		WEAPON_AMMO,
		SHIELD,
		ARMOR_CHEST,
		ARMOR_WRISTS,
		ARMOR_HANDS,
		ARMOR_LEGS,
		ARMOR_FEET,
		ARMOR_SHOULDERS,
		ARMOR_HEAD,
		SCROLL,
		POTION,
		RUNE,
		SPELL,
		JEWELRY,
		PLANT,
		STONE,
		GENERIC,
		KEY,
		GEM,
		BOOK,
		FURNITURE,
		FOOD,
		RING,
		LAST
	}
	
	public enum ItemGrade {
		GRADE0,
		GRADE1,
		GRADE2,
		GRADE3,
		GRADE4,
		GRADE5
	}
	
	public enum ItemCategory {
		WEAPON,
		ARMOR,
		OTHER
	}
	
	public enum DamageType {
		PIERCE,
		SLASH,
		CHOP,
		CRUSH,
		MINE,
		FIRE,
		ICE,
		LIGHTNING,
		EARTH,
		POISON,
		LAST
	}
	
	public string id;
	
	public string name;
	
	public ItemType type;
	
	public ItemGrade grade;
	
	public string guiPrefabName;
	
	/// <summary>
	/// Any value above 1 makes isStackable return true.
	/// </summary>
	public int stackSize = 1;
	
	public Attribute.AttributeId attId;
	
	public Dictionary<Attribute.AttributeId, AttEffect> attEffects = new Dictionary<Attribute.AttributeId, AttEffect>();

	public int charges = -1;

	public float power = 1.0f;
	
	public float variance = 1.0f; //not implemented

	public float weight;
	
	public int myGoldValue;

	/// <summary>
	/// At -1 or below, getIconId picks an icon from attId and type instead.
	/// </summary>
	public int iconId = -1;
	
	public float range = 2.5f;
	
	public string questId; //if set for an item, requires active quest to retrieve and destroy item
	
	public string animGroupName;
	
	public string data; //special string from sql db for customization
	
	public List<PrefabDef> prefabDefs;
	
	public List<MaterialDef> matDefs;
	
	public List<UseEffect> useEffects;
		
	public int enhancementSlots;
	
	public ItemDef(string defId, string name, ItemType type, ItemGrade grade) {
		this.id = defId;
		this.name = name;
		this.type = type;
		this.grade = grade;
	}
	
	/// <summary>
	/// Compares s with each member name, case-sensitively and including LAST; a null or unmatched
	/// string returns NONE.
	/// </summary>
	public static ItemType convertItemType(string s) {
		for(ItemType it=ItemType.NONE; it <= ItemType.LAST; it++) {
			if(s == it.ToString()) {
				return it;
			}
		}
		return ItemType.NONE;
	}
	
	/// <summary>
	/// int.Parse throws on non-numeric text, and the cast does no range check, so "9" yields an
	/// ItemGrade value with no named member.
	/// </summary>
	public static ItemGrade convertItemGrade(string s) {
		int i = int.Parse(s);
		return (ItemGrade)i;
	}
	
	public bool isStackable() {
		if(stackSize > 1) {
			return true;
		}
		return false;
	}
	
	public virtual bool isWeapon() {
		return false;
	}
	
	public virtual bool isArmor() {
		return false;
	}
	
	/// <summary>
	/// A positive myGoldValue always wins. Otherwise furniture costs weight*50 (weight 1.5 gives
	/// 75), food starts at power, and other items start at 10*power. The start is then scaled by
	/// 10/weight when weight is nonzero: power 2 and weight 4 give 20*2.5 = 50. The result is
	/// truncated to an int.
	/// </summary>
	public virtual int getGoldValue() {
		if(myGoldValue > 0) {
			return myGoldValue;
		}
		
		float initialGoldValue = 0.0f;
		
		if(type == ItemDef.ItemType.FURNITURE) {
			return (int)(weight * 50);
		}
		else if(type == ItemDef.ItemType.FOOD) {
			initialGoldValue = power;
		}
		else {
			initialGoldValue = 10.0f * power;
		}
		if(weight != 0.0f) {
			return (int)(initialGoldValue * (10.0f/weight));
		}
		return (int)initialGoldValue;
	}
	
	/// <summary>
	/// True for any ItemDefWeapon, for potions, and for anything whose useEffects list exists.
	/// </summary>
	public bool isLinkable() {
		if(isWeapon()) {
			return true;
		}
		else if(type == ItemType.POTION) {
			return true;
		}
		else if(hasUseEffects()) {
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Only an item tied to a quest that is started and not yet complete is protected; without a
	/// quest, or outside that window, it can be destroyed.
	/// </summary>
	public bool isDestroyable() {
		if(questId == null) {
			return true;
		}
		
		if(GameActorPlayer.instance.questMgr.isStarted(questId) == false || GameActorPlayer.instance.questMgr.isComplete(questId)) {
			return true;
		}
		return false;
	}
	
	public bool isEnhanceable() {
		if(enhancementSlots > 0) {
			return true;
		}
		return false;
	}
	
	public virtual ItemInstance createItemInstance() {
		return new ItemInstanceMesh(this);
	}
	
	/// <summary>
	/// Relies on enum order: NONE through WEAPON_AMMO report WEAPON, SHIELD through ARMOR_HEAD
	/// report ARMOR, and everything after reports OTHER.
	/// </summary>
	public ItemCategory getCategory() {
		if(type <= ItemType.WEAPON_AMMO) {
			return ItemCategory.WEAPON;
		}
		else if(type <= ItemType.ARMOR_HEAD) {
			return ItemCategory.ARMOR;
		}
		return ItemCategory.OTHER;
	}
	
	/// <summary>
	/// An explicit iconId wins, then the weapon attribute, then the potion type; anything else gets
	/// 1, the same as BLADE.
	/// </summary>
	public int getIconId() {
		if(iconId > -1) {
			return iconId;
		}
		
		if(attId == Attribute.AttributeId.BLADE) {
			return 1;
		}
		else if(attId == Attribute.AttributeId.AXE) {
			return 3;
		}
		else if(attId == Attribute.AttributeId.BLUNT) {
			return 7;
		}
		else if(attId == Attribute.AttributeId.MAGIC) {
			return 8;
		}
		else if(attId == Attribute.AttributeId.BOW) {
			return 4;
		}
		else if(attId == Attribute.AttributeId.CROSSBOW) {
			return 5;
		}
		else if(attId == Attribute.AttributeId.POWDER) {
			return 6;
		}
		else if(type == ItemType.POTION) {
			return 9;
		}
		
		return 1;
	}
	
	public void addPrefabDef(string prefabName, string mountName) {
		if(prefabDefs == null) {
			prefabDefs = new List<PrefabDef>();
		}
		PrefabDef pd = new PrefabDef(prefabName, mountName);
		prefabDefs.Add(pd);
	}
	
	/// <summary>
	/// Dictionary.Add throws ArgumentException if an effect for the same attId was already added.
	/// </summary>
	public void addAttributEffect(Attribute.AttributeId attId, float amount) {
		if(attEffects == null) {
			attEffects = new Dictionary<Attribute.AttributeId, AttEffect>();
		}
		AttEffect attEff = new AttEffect(attId, amount);
		attEffects.Add(attId, attEff);
	}
	
	public void addMaterialDef(string matName, int index) {
		if(matDefs == null) {
			matDefs = new List<MaterialDef>();
		}
		MaterialDef matDef = new MaterialDef(matName, index);
		matDefs.Add(matDef);
	}
	
	public UseEffect addUseEffect(string effectId, int effectLevel) {
		if(useEffects == null) {
			useEffects = new List<UseEffect>();
		}
		UseEffect ue = new UseEffect(effectId, effectLevel);
		useEffects.Add(ue);
		return ue;
	}
	
	/// <summary>
	/// Reports whether the list exists, so a list assigned empty still counts as having use
	/// effects.
	/// </summary>
	public bool hasUseEffects() {
		if(useEffects == null) {
			return false;
		}
		return true;
	}
	
	public void setGuiPrefab(string s) {
		guiPrefabName = s;
	}
}
