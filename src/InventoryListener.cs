/// <summary>
/// Told by an Inventory of every item added, removed, equipped and unequipped.
/// </summary>
public interface InventoryListener {
	void onItemAdded(ItemInstance itemInstance);
	void onItemRemoved(ItemInstance itemInstance);
	void onEquipped(ItemInstance itemInstance, Inventory.EquipSlot slot);
	void onUnequipped(ItemInstance itemInstance);
	void onEquipmentChanged();
}
