using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Items, equipment slots and gold of an actor, chest or shop. Stackable items share one instance
/// up to the def's stackSize. Listeners are told of every add, remove, equip and unequip, and the
/// equipped items' attribute effects feed the owner's AttributeMgr.
/// </summary>
public class Inventory : MonoBehaviour, AttributeModifier {
	// Slots in the order ItemDefMgr.getEquipSlotFromItemType maps item types to them. Shields go
	// to SECONDARY, so SHIELD names the same slot.
	public enum EquipSlot {
		NONE,
		PRIMARY,
		SECONDARY,
		SHIELD = SECONDARY,
		HEAD,
		SHOULDERS,
		CHEST,
		SPELL,
		NECK,
		FINGER,
	}

	public static string PROP_GOLD = "Inv.gold";
	public static string PROP_ITEM_COUNT = "Inv.count";

	protected int gold;
	protected List<ItemInstance> items = new List<ItemInstance>();
	protected Dictionary<EquipSlot, ItemInstance> dictEquipped = new Dictionary<EquipSlot, ItemInstance>();
	protected List<InventoryListener> listeners = new List<InventoryListener>();

	public void addListener(InventoryListener listener) {
		if(!listeners.Contains(listener)) {
			listeners.Add(listener);
		}
	}

	// ==============================================================
	// Items
	// ==============================================================

	/// <summary>
	/// A stackable def joins the first stack with room; otherwise a new instance is made. Returns the
	/// instance that holds the added item, or null for a null def.
	/// </summary>
	public ItemInstance addItemInstance(ItemDef def) {
		if(def == null) {
			return null;
		}
		ItemInstance item = null;
		if(def.isStackable()) {
			foreach(ItemInstance ii in items) {
				if(ii.def == def && ii.currentQuantity < def.stackSize) {
					item = ii;
					item.currentQuantity++;
					break;
				}
			}
		}
		if(item == null) {
			item = def.createItemInstance();
			item.currentQuantity = 1;
			items.Add(item);
		}
		foreach(InventoryListener l in listeners) {
			l.onItemAdded(item);
		}
		return item;
	}

	public void addItemInstances(ItemDef def, int quantity) {
		for(int i = 0; i < quantity; i++) {
			addItemInstance(def);
		}
	}

	/// <summary>
	/// Removes the whole instance (the full stack), unequipping it first.
	/// </summary>
	public void removeItemInstance(ItemInstance item) {
		if(!items.Contains(item)) {
			return;
		}
		EquipSlot slot = getEquippedSlot(item);
		if(slot != EquipSlot.NONE) {
			unequip(slot);
		}
		items.Remove(item);
		foreach(InventoryListener l in listeners) {
			l.onItemRemoved(item);
		}
	}

	/// <summary>
	/// Uses up one item of the stack; the instance is removed when none are left.
	/// </summary>
	public void consumeItemInstance(ItemInstance item) {
		if(!items.Contains(item)) {
			return;
		}
		if(item.currentQuantity > 1) {
			item.currentQuantity--;
			foreach(InventoryListener l in listeners) {
				l.onItemRemoved(item);
			}
		}
		else {
			removeItemInstance(item);
		}
	}

	public bool containsItemInstance(ItemInstance item) {
		return items.Contains(item);
	}

	public ItemInstance findItembyId(string id) {
		foreach(ItemInstance ii in items) {
			if(ii.def.id == id) {
				return ii;
			}
		}
		return null;
	}

	public ItemInstance findItemByType(ItemDef.ItemType type) {
		foreach(ItemInstance ii in items) {
			if(ii.def.type == type) {
				return ii;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns a copy, so callers may sort it or remove items while walking it.
	/// </summary>
	public List<ItemInstance> getAllItems() {
		return new List<ItemInstance>(items);
	}

	public int getItemCount() {
		return items.Count;
	}

	public List<ItemInstance> getItemsByType(ItemDef.ItemType type) {
		List<ItemInstance> l = new List<ItemInstance>();
		foreach(ItemInstance ii in items) {
			if(ii.def.type == type) {
				l.Add(ii);
			}
		}
		return l;
	}

	public List<ItemInstance> getItemsByCategory(ItemDef.ItemCategory cat) {
		List<ItemInstance> l = new List<ItemInstance>();
		foreach(ItemInstance ii in items) {
			if(ii.def.getCategory() == cat) {
				l.Add(ii);
			}
		}
		return l;
	}

	public bool hasItemType(ItemDef.ItemType type) {
		return findItemByType(type) != null;
	}

	/// <summary>
	/// Items, equipment and gold.
	/// </summary>
	public void clear() {
		clearItems();
		gold = 0;
	}

	/// <summary>
	/// Items and equipment; gold stays.
	/// </summary>
	public void clearItems() {
		foreach(ItemInstance ii in getAllItems()) {
			removeItemInstance(ii);
		}
	}

	public void clearStolenItems() {
		foreach(ItemInstance ii in getAllItems()) {
			if(ii.isStolen) {
				removeItemInstance(ii);
			}
		}
	}

	public void clearItemId(string id) {
		foreach(ItemInstance ii in getAllItems()) {
			if(ii.def.id == id) {
				removeItemInstance(ii);
			}
		}
	}

	/// <summary>
	/// Empty when there is no gold and nothing that the loot screen can show.
	/// </summary>
	public bool isLootEmpty() {
		if(gold > 0) {
			return false;
		}
		foreach(ItemInstance ii in items) {
			if(ii.hasGuiPrefab()) {
				return false;
			}
		}
		return true;
	}

	public float getTotalWeight() {
		float w = 0f;
		foreach(ItemInstance ii in items) {
			w += ii.def.weight * ii.currentQuantity;
		}
		return w;
	}

	// ==============================================================
	// Equipment
	// ==============================================================

	/// <summary>
	/// Puts the item in the slot, unequipping whatever was there.
	/// </summary>
	public void equip(ItemInstance item, EquipSlot slot) {
		if(item == null || slot == EquipSlot.NONE) {
			return;
		}
		ItemInstance old = getEquippedItem(slot);
		if(old == item) {
			return;
		}
		if(old != null) {
			unequip(slot);
		}
		EquipSlot oldSlot = getEquippedSlot(item);
		if(oldSlot != EquipSlot.NONE) {
			unequip(oldSlot);
		}
		dictEquipped[slot] = item;
		foreach(InventoryListener l in listeners) {
			l.onEquipped(item, slot);
		}
		foreach(InventoryListener l in listeners) {
			l.onEquipmentChanged();
		}
	}

	public void unequip(EquipSlot slot) {
		ItemInstance item = getEquippedItem(slot);
		if(item == null) {
			return;
		}
		dictEquipped.Remove(slot);
		foreach(InventoryListener l in listeners) {
			l.onUnequipped(item);
		}
		foreach(InventoryListener l in listeners) {
			l.onEquipmentChanged();
		}
	}

	public ItemInstance getEquippedItem(EquipSlot slot) {
		ItemInstance item = null;
		dictEquipped.TryGetValue(slot, out item);
		return item;
	}

	public List<ItemInstance> getEquippedItems() {
		return new List<ItemInstance>(dictEquipped.Values);
	}

	public bool isEquipped(ItemInstance item) {
		return getEquippedSlot(item) != EquipSlot.NONE;
	}

	protected EquipSlot getEquippedSlot(ItemInstance item) {
		foreach(KeyValuePair<EquipSlot, ItemInstance> pair in dictEquipped) {
			if(pair.Value == item) {
				return pair.Key;
			}
		}
		return EquipSlot.NONE;
	}

	/// <summary>
	/// Sum of the power of the equipped armor, shields included.
	/// </summary>
	public float getTotalArmor() {
		float armor = 0f;
		foreach(ItemInstance ii in dictEquipped.Values) {
			if(ii.def.isArmor()) {
				armor += ii.def.power;
			}
		}
		return armor;
	}

	/// <summary>
	/// Attribute effects of the equipped items and of their enhancements.
	/// </summary>
	public float getModifyValue(Attribute.AttributeId attId) {
		float val = 0f;
		AttEffect attEff = null;
		foreach(ItemInstance ii in dictEquipped.Values) {
			if(ii.def.attEffects.TryGetValue(attId, out attEff)) {
				val += attEff.amount;
			}
			foreach(ItemEnhancement enhance in ii.listEnhancements) {
				if(enhance.defSrc.attEffects.TryGetValue(attId, out attEff)) {
					val += attEff.amount;
				}
			}
		}
		return val;
	}

	// ==============================================================
	// Gold
	// ==============================================================

	public int getGold() {
		return gold;
	}

	public void setGold(int g) {
		gold = g;
	}

	public void modifyGold(int delta) {
		gold += delta;
	}

	public bool hasGold(int amount) {
		return gold >= amount;
	}

	/// <summary>
	/// Takes the amount only when there is enough; returns whether it was taken.
	/// </summary>
	public bool consumeGold(int amount) {
		if(!hasGold(amount)) {
			return false;
		}
		gold -= amount;
		return true;
	}

	// ==============================================================
	// Save / load
	// ==============================================================

	protected string getDataId(int index, string suffix) {
		return "Inv." + index + "." + suffix;
	}

	/// <summary>
	/// Keys look like "Inv.3.id"; the slot is stored as its enum integer (NONE when not equipped).
	/// </summary>
	public void saveData(DataTable dt) {
		dt.setInt(PROP_GOLD, gold);
		dt.setInt(PROP_ITEM_COUNT, items.Count);
		for(int i = 0; i < items.Count; i++) {
			ItemInstance ii = items[i];
			dt.setString(getDataId(i, "id"), ii.def.id);
			dt.setInt(getDataId(i, "qty"), ii.currentQuantity);
			dt.setBool(getDataId(i, "stolen"), ii.isStolen);
			dt.setInt(getDataId(i, "slot"), (int)getEquippedSlot(ii));
			ItemEnhancement.saveList(dt, getDataId(i, string.Empty), ii.listEnhancements);
		}
	}

	/// <summary>
	/// Replaces the contents with the saved ones. Items are restored without add events; equipped
	/// items go through equip so listeners mount them.
	/// </summary>
	public void loadData(DataTable dt) {
		clear();
		gold = dt.getInt(PROP_GOLD, 0);
		int count = dt.getInt(PROP_ITEM_COUNT, 0);
		for(int i = 0; i < count; i++) {
			ItemDef def = ItemDefMgr.getItemDef(dt.getString(getDataId(i, "id")));
			if(def == null) {
				continue;
			}
			ItemInstance ii = def.createItemInstance();
			ii.currentQuantity = dt.getInt(getDataId(i, "qty"), 1);
			ii.isStolen = dt.getBool(getDataId(i, "stolen"), false);
			ItemEnhancement.loadList(dt, getDataId(i, string.Empty), ii.listEnhancements);
			items.Add(ii);
			EquipSlot slot = (EquipSlot)dt.getInt(getDataId(i, "slot"), 0);
			if(slot != EquipSlot.NONE) {
				equip(ii, slot);
			}
		}
	}
}
