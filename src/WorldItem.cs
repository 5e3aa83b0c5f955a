using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pickup placed in the world. It registers with WorldObjectStore so its id, quantity,
/// enhancements and placement are saved.
/// </summary>
public class WorldItem : SimpleEventHandler 
{
	public string itemId;
	public int quantity = 1;
	public List<ItemEnhancement> listEnhancements = new List<ItemEnhancement>();

	private void Awake()
	{
		if (rigidbody!=null) {
			// The body stays asleep until something wakes it, such as a nearby WorldTarget being
			// destroyed.
			rigidbody.Sleep();
		}
	}
	
	private void Start() 
	{
		name = ItemDefMgr.getItemDef(itemId).name;
		if (WorldObjectStore.instance!=null) {
			WorldObjectStore.instance.addWorldItem(this);
		}
	}
	
	private void OnDestroy()
	{
		if (WorldObjectStore.instance!=null) {
			WorldObjectStore.instance.removeWorldItem(this);
		}
	}
	
	public override void onEvent(SimpleGUIElement elem) {
		if (elem.elemData1=="ConfirmLootWorld") {
			takeItem();
		}
	}
	
	public void onActivate() 
	{
		string msgConfirm = string.Empty;
		bool needConfirm = false;
		ItemDef itemDef = ItemDefMgr.getItemDef(itemId);
		// Only furniture asks for confirmation. "ConfirmLootWorld" must match the string checked
		// in onEvent.
		if (itemDef.type==ItemDef.ItemType.FURNITURE) {
			needConfirm = true;
			msgConfirm = "Pick up this item?";
		}
		if (needConfirm) {
			GuiConfirmDialog.instance.showConfirmDialog(this, false, msgConfirm, this, "ConfirmLootWorld", "Cancel", 1);
		} else {
			takeItem();
		}
	}
	
	public void takeItem() 
	{
		SoundPoolMgr.instance.playClip(GameActorPlayer.instance.gameObject, MyGameMgr.getInstance().clipTake);
		// Adds quantity separate instances, each with copies of the enhancements. A quantity of 0
		// or less adds nothing, but the object is still removed.
		for (int i=0;i<quantity;i++) {
			ItemInstance newItem = GameActorPlayer.instance.inventory.addItemInstance(ItemDefMgr.getItemDef(itemId));
			foreach (ItemEnhancement iEnhance in listEnhancements) {
				string msgFail = null;
				newItem.addEnhancement(new ItemEnhancement(iEnhance.defSrc, iEnhance.currentCharges), out msgFail);
			}
		}
		
        GameEventLog.instance.onGameEvent("Item: " + ItemDefMgr.getItemDef(itemId).name);
		GameActorPlayer.instance.getSwipeLook().clearLook();
		// Destroy triggers OnDestroy, which drops the item from the store.
		Destroy(gameObject);
	}
		
}
