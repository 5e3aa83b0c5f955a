/*
 * Main inventory screen over the player's inventory, which onInit sets. Selecting an element shows
 * its info and fills actionContainer with the buttons that apply: equip or unequip, link, enchant,
 * read and drop. Those buttons raise events that onEvent handles by their elemData1 string, each
 * acting on currentSelection. Most handlers then refresh the weight and armor text and call
 * onSelect again so the buttons match the new state, while Enchant and Read hand off to
 * GuiInventoryEnhance or GuiReadPanel and switch the visible GUI by tags.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GuiInventoryEquip : GuiInventory
{
	public SimpleGUIElement btnEquip;
	public SimpleGUIElement btnUnequip;
	public SimpleGUIElement btnLink;
	public SimpleGUIElement btnEnchant;
	public SimpleGUIElement btnRead;
	public SimpleGUIElement btnDrop;
	
	public SimpleGUIContainer linkContainer;
	public SimpleGUIContainer linkHideContainer;
	
	public GuiInventoryEnhance inventoryEnhance;
	

	public override void onInit() {
		setInventory(GameActorPlayer.instance.inventory);
	}

	protected override void onSelect() 
	{
		if(currentSelection == null) {
			hideItemInfo();
			return;
		}

		// In touch, simulated-touch and no-input modes the filter panel is hidden while an item is
		// selected; in controller mode it stays.
		if(InputHandler.inputMode == InputHandler.InputMode.TOUCH || InputHandler.inputMode == InputHandler.InputMode.TOUCH_SIMULATE || InputHandler.inputMode == InputHandler.InputMode.NONE) {
			filterContainer.hide(false);
		}


		

		
		// Buttons are cleared before new ones are added, so they do not pile up across selections.
		actionContainer.clearChildren(true, SimpleGUI.instance.transform);

		ItemInstance iiTarget =  (ItemInstance)currentSelection.getDataObject();
		showItemInfo(iiTarget);
		playSelectSound();
		
		// The gold bag has null data, so it gets empty info text, no buttons, and the action
		// container is not shown.
		if(iiTarget == null) {
			print("selected gold bag");
		}
		else {
			
			print("selected item ID: " + iiTarget.def.id);
			Inventory.EquipSlot slot = ItemDefMgr.getEquipSlotFromItemType(iiTarget.def.type);
			
			// Example: an equippable, linkable, enhanceable sword gets Equip or Unequip, Link and
			// Enchant. A linkable item with no slot gets only Link. Read is added for books and
			// Drop for destroyable items, whatever their slot.
			if(slot != Inventory.EquipSlot.NONE) {
				if(inventoryToDisplay.isEquipped(iiTarget)) {	
					actionContainer.addChildElement(btnUnequip);
				}
				else {
					actionContainer.addChildElement(btnEquip);
				}
				
				
				if(iiTarget.def.isLinkable()) {
					actionContainer.addChildElement(btnLink);
				}


				if(iiTarget.def.isEnhanceable()) {
					actionContainer.addChildElement(btnEnchant);
				}

			}
			else if(iiTarget.def.isLinkable()) {
				actionContainer.addChildElement(btnLink);
			}
			
			if(iiTarget.def.type == ItemDef.ItemType.BOOK) {
				actionContainer.addChildElement(btnRead);
			}
			
			if(iiTarget.def.isDestroyable()) {
				actionContainer.addChildElement(btnDrop);
			}
			
			actionContainer.show(false);
			actionContainer.layout();

		}

		// Link slots are hidden on every selection, so link mode does not carry over to another
		// item.
		hideLinkSlots();


		
	}


	/// <summary>
	/// Rechecks every element, not just the selection, so any element whose equipped state changed
	/// gets the right highlight.
	/// </summary>
	protected void updateHilights() {
		List<SimpleGUIElement> children = myContainer.getChildren();
		foreach(SimpleGUIElement elem in children) {
			SimpleObject so = (SimpleObject)elem;
			ItemInstance item = (ItemInstance)so.getDataObject();
			if(item != null) {
				so.setHightlight(inventoryToDisplay.isEquipped(item));
			}
		}
	}

	public override void onEvent(SimpleGUIElement elem)
	{
		if(elem.elemData1 == "EquipItem") {
			ItemInstance iiTarget = (ItemInstance)currentSelection.getDataObject();
			
			GameActorPlayer.instance.equipItem(iiTarget);

			GameUtil.hideAllTrailRenderers(GameActorPlayer.instance.getGameModel().gameObject);
			refreshPlayerWeight();
			refreshPlayerArmor();
	
			// onSelect runs again so the Equip button becomes Unequip.
			onSelect();
			updateHilights();
			
			
		}
		else if(elem.elemData1 == "UnequipItem") {
			ItemInstance iiTarget = (ItemInstance)currentSelection.getDataObject();
			
			GameActorPlayer.instance.unequipItem(iiTarget);
			refreshPlayerWeight();
			refreshPlayerArmor();

			
			onSelect();	
			
			// Only the selected element is un-highlighted here; equipping uses the full
			// updateHilights instead.
			SimpleObject so = (SimpleObject)currentSelection;
			so.setHightlight(false);
		}
		else if(elem.elemData1 == "DropItem") {
			
			ItemInstance iiTarget = (ItemInstance)currentSelection.getDataObject();
			if(iiTarget != null) {
				if(iiTarget.def.isDestroyable()) {
					// The dialog sends DropItemConfirm or DropCancel back to this handler's
					// onEvent.
					GuiConfirmDialog.instance.showConfirmDialog(this, false, "Drop this item?", null, "DropItemConfirm", "DropCancel", 1f);
				}
				else {

					MyGameMgr.getInstance().showMessage("You cannot drop a quest item.");
				}
			}
			
		}
		else if(elem.elemData1 == "DropItemConfirm") {
			// Drops the item from the inventory without a full refresh. Keeping the same selection
			// index lets the next item take its place; example: dropping index 2 of 5 selects the
			// item that was at index 3.
			ItemInstance iiTarget = (ItemInstance)currentSelection.getDataObject();
			GameActorPlayer.instance.inventory.removeItemInstance(iiTarget);
			
			int previousSelectionIndex = myContainer.getSelectionIndex();
			removeElement(myContainer.getSelection());
			myContainer.setSelection(previousSelectionIndex);
			
			refreshPlayerWeight();
			refreshPlayerArmor();
			
			// drop it
			Vector3 pos = Vector3.zero;

			// Spawn point is one unit in front of the player and 1.5 units up.
			pos = GameActorPlayer.instance.myTransform.position + GameActorPlayer.instance.myTransform.forward;
			pos += 1.5f * Vector3.up;
				
			GameObject go = MyGameMgr.createWorldItem(iiTarget.def, pos, Quaternion.identity);
			WorldItem worldItem = go.GetComponent<WorldItem>();
			worldItem.quantity = iiTarget.currentQuantity;
			// The world item gets the same enhancement list reference as the dropped instance, so
			// the enhancements go with it.
			worldItem.listEnhancements = iiTarget.listEnhancements;
			MountInfo.configureWorldIfExists(go);
			MyGameMgr.dropWorld(go);
			
		}
		else if(elem.elemData1 == "DropCancel") {
			onSelect();
		}
		else if(elem.elemData1 == "LinkItem") {
			
			
			// Shows the action panel's target slots and hides linkHideContainer, so the player can
			// pick a slot for the Link event.
			GameActorPlayer.instance.actionPanel.targetContainer.show(true);
			GameActorPlayer.instance.actionPanel.moveToShownPos();
			linkHideContainer.hide(false);
			
		}
		else if(elem.elemData1 == "Link") {
			
			// Only acts while this container is enabled. The selected item's id is stored in the
			// slot element's elemData2 before the coroutine starts.
			if(myContainer.isEnabled == true) {
				ItemInstance iiTarget =  (ItemInstance)currentSelection.getDataObject();
				elem.elemData2 = iiTarget.def.id;
				
				StartCoroutine(onNewLink(elem));
			}
			
			
		}
		else if(elem.elemData1 == "EnchantItem") {

			ItemInstance target = (ItemInstance)currentSelection.getDataObject();
			inventoryEnhance.configure(target);
			SimpleGUI.instance.showOnlyElementsWithTags("GuiMenuTabs", "GuiSelectGem");
		}
		else if(elem.elemData1 == "ReadItem") {
			ItemInstance iiTarget = (ItemInstance)currentSelection.getDataObject();
			GuiReadPanel.instance.setJournalEntryId(iiTarget.def.data);
			SimpleGUI.instance.showOnlyElementsWithTags("GuiMenuTabs", "GuiRead");	
		}
	}

	protected void hideLinkSlots() {
		GameActorPlayer.instance.actionPanel.targetContainer.hide(true);
		
		linkHideContainer.show(false);
		
	}

	/// <summary>
	/// Waits at least one second measured with SimpleGUI.timeDeltaReal, then hides the link slots
	/// and shows linkHideContainer again, but only if this container is still enabled.
	/// </summary>
	protected IEnumerator onNewLink(SimpleGUIElement elemSelected) {
		
		GameActorPlayer.instance.updateGuiIcons(false);
		
		float timeElapsed = 0f;
		while(timeElapsed <= 1f) {
		
			timeElapsed += SimpleGUI.instance.timeDeltaReal;
			yield return null;
		}
		
		if(myContainer.isEnabled == true) {
			GameActorPlayer.instance.actionPanel.targetContainer.hide(true);
			
			linkHideContainer.show(false);
			
			if(InputHandler.inputMode == InputHandler.InputMode.CONTROLLER) {
				filterContainer.show(false);
			}
		}
	}

	public override void preShowContents(SimpleGUIContainer container) {
		Debug.Log("preShowContents: Equip");
		configFilterTarget();
		
		setFilterCategory(-1);
		refreshContents();
		
		// The item count decides whether anything is selected; when it is above zero, index 0 is
		// taken, which is the gold bag when one is shown.
		if(inventoryToDisplay.getItemCount() > 0) {
			myContainer.setSelection(0);
		}
		else {
			myContainer.setSelection(-1);
		}
		
		MyGameMgr.getInstance().showPlayerModelGui();
		
	}
	
	public override void preHideContents(SimpleGUIContainer container) {
		Debug.Log("preHideContents: Equip");
		// Base cleanup runs first, then the player model preview is hidden again.
		base.preHideContents(container);
		MyGameMgr.getInstance().hidePlayerModelGui();
	}
	
	public override void onRefreshContents() {
	}

	/// <summary>
	/// Waits one second of SimpleGUI.timeDeltaReal, then plays the idle animation that matches the
	/// primary item's type (bow and crossbow differ). It plays nothing when no primary item is
	/// equipped.
	/// </summary>
	protected IEnumerator playPrimaryItemAnim() {
		
		float timeRemaining = 1f;
		while(timeRemaining > 0) {
			timeRemaining -= SimpleGUI.instance.timeDeltaReal;
			yield return null;
		}
	
		ItemInstance primary = inventoryToDisplay.getEquippedItem(Inventory.EquipSlot.PRIMARY);
		
		ManualAnimator ma = GameActorPlayer.instance.getGameModelEquip().GetComponent<ManualAnimator>();
		if(primary != null) {
			if(primary.def.type == ItemDef.ItemType.WEAPON_MELEE) {
				ma.playOnce(GameModel.ANIM_IDLE_MELEE);
			}
			else if(primary.def.type == ItemDef.ItemType.WEAPON_RANGE) {
		        if(primary.def.attId == Attribute.AttributeId.BOW) {
		            ma.playOnce(GameModel.ANIM_IDLE_BOW);
		        }
		        else {
		            ma.playOnce(GameModel.ANIM_IDLE_CROSSBOW);
		        }
			}
			else if(primary.def.type == ItemDef.ItemType.WEAPON_MAGIC) {
				ma.playOnce(GameModel.ANIM_IDLE_MAGIC);
			}
			else if(primary.def.type == ItemDef.ItemType.SHIELD) {
				ma.playOnce(GameModel.ANIM_BLOCK_READY);
			}
		}
		
	}


}
