/*
 * Keeps a static registry of ItemDef objects keyed by id, shared by every caller, and maps
 * attributes and item types to combat states, shooting animations and equip slots. clearDefs
 * empties the registry, addItemDef fills it, and getItemDef reads from it. The fill methods walk
 * every registered definition to stock an Inventory or a LootDef, so they see only the definitions
 * added before the call.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemDefMgr : MonoBehaviour {
	
	public static string[] resourceFiles = new string[] { "itemsWeapon", "itemsArmor", "itemsGeneric", "itemsFurnishing" };

	public static string RESOURCE_BASE_EQUIP = "itemsEquip/";
	public static string RESOURCE_GUI_BASE = "itemsGui/";
	public static string RESOURCE_WORLD_BASE = "itemsWorld/";

	private static Dictionary<string, ItemDef> dictItemDef = new Dictionary<string, ItemDef>();
	
	private void Awake () {
	}
	
	public static void clearDefs() {
		dictItemDef.Clear();
	}
	
	/// <summary>
	/// The first definition for an id is kept; a later one with the same id is dropped with a
	/// printed message instead of replacing it.
	/// </summary>
	public static void addItemDef(ItemDef def) {
		if(dictItemDef.ContainsKey(def.id)) {
			UnityEngine.MonoBehaviour.print("Item definition already exists for Item " + def.id);
			return;
		}
		
		dictItemDef.Add(def.id, def);
	}
	
	/// <summary>
	/// A null id returns null without a message; an unknown id prints the id and returns null.
	/// </summary>
	public static ItemDef getItemDef(string id) {
		if(id == null) {
			return null;
		}
		
		ItemDef def = null;
		if(dictItemDef.TryGetValue(id, out def)) {
			return def;
		}
		UnityEngine.MonoBehaviour.print("no item definition found: " + id);
		return null;
	}
	
	//Adds an item instance to the inventory for every itemDef in data
	public static void fillAll(Inventory inventory) {
		foreach(KeyValuePair<string, ItemDef> pair in dictItemDef) {
			inventory.addItemInstance(pair.Value);
		}
	}
	
	//Adds a loot item for every itemDef in data
	public static void fillAll(LootDef lootDef) {
		foreach(KeyValuePair<string, ItemDef> pair in dictItemDef) {
			LootItemDef idef = new LootItemDef(pair.Value.id);
			lootDef.addLootItemDef(idef);
		}
	}
	/// <summary>
	/// Adds one LootItemDef per matching definition, each using the single-id constructor, so each
	/// has quantity 1 and a 100 percent chance.
	/// </summary>
	public static void fillByType(LootDef lootDef, ItemDef.ItemType itemType) {
		foreach(KeyValuePair<string, ItemDef> pair in dictItemDef) {
			if(pair.Value.type == itemType) {
				LootItemDef idef = new LootItemDef(pair.Value.id);
				lootDef.addLootItemDef(idef);
			}
		}
	}

	/// <summary>
	/// Attributes not listed here, such as BLADE, AXE and BLUNT, fall through to MELEE_IDLE.
	/// </summary>
	public static GameActor.CombatState getIdleCombatStateFromAttribute(Attribute.AttributeId attId) {
		if(attId == Attribute.AttributeId.MAGIC) {
			return GameActor.CombatState.MAGIC_IDLE;
		}
		else if(attId == Attribute.AttributeId.CROSSBOW) {
			return GameActor.CombatState.CROSSBOW_IDLE;
		}
		else if(attId == Attribute.AttributeId.BOW) {
			return GameActor.CombatState.BOW_IDLE;
		}
		else if(attId == Attribute.AttributeId.POWDER) {
			return GameActor.CombatState.GUN_IDLE;
		}
		return GameActor.CombatState.MELEE_IDLE;
	}

	/// <summary>
	/// POWDER reuses the crossbow animation; any other unlisted attribute returns string.Empty,
	/// which callers can test for.
	/// </summary>
	public static string getRangeAttackAnimationFromAttribute(Attribute.AttributeId attId) {
		if(attId == Attribute.AttributeId.CROSSBOW) {
			return GameModel.ANIM_SHOOT_CROSSBOW;
		}
		else if(attId == Attribute.AttributeId.POWDER) {
			return GameModel.ANIM_SHOOT_CROSSBOW;
		}
		else if(attId == Attribute.AttributeId.BOW) {
			return GameModel.ANIM_SHOOT_BOW;
		}
		else if(attId == Attribute.AttributeId.MAGIC) {
			return GameModel.ANIM_SHOOT_MAGIC;
		}
		return string.Empty;
	}
	
	/// <summary>
	/// The first test uses &lt;=, so NONE and the three weapon types map to PRIMARY; WEAPON_AMMO,
	/// wrist, hand, leg and feet armor, and any other unlisted type get NONE.
	/// </summary>
	public static Inventory.EquipSlot getEquipSlotFromItemType(ItemDef.ItemType type) {
		if(type <= ItemDef.ItemType.WEAPON_MAGIC) {
			return Inventory.EquipSlot.PRIMARY;
		}
		else if(type == ItemDef.ItemType.SHIELD) {
			return Inventory.EquipSlot.SECONDARY;
		}
		else if(type == ItemDef.ItemType.ARMOR_HEAD) {
			return Inventory.EquipSlot.HEAD;
		}
		else if(type == ItemDef.ItemType.ARMOR_SHOULDERS) {
			return Inventory.EquipSlot.SHOULDERS;
		}
		else if(type == ItemDef.ItemType.ARMOR_CHEST) {
			return Inventory.EquipSlot.CHEST;
		}
		else if(type == ItemDef.ItemType.RUNE) {
			return Inventory.EquipSlot.SPELL;
		}
		else if(type == ItemDef.ItemType.JEWELRY) {
			return Inventory.EquipSlot.NECK;
		}
		else if(type == ItemDef.ItemType.RING) {
			return Inventory.EquipSlot.FINGER;
		}
		return Inventory.EquipSlot.NONE;
	}
	
}
