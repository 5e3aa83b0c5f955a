/*
 * Lets the player pick a gem to enhance one target item. configure copies the player's gems into a
 * separate gemInventory, shows the target's model and info, and makes gemInventory the displayed
 * inventory, so the inherited show and refresh path lists those copies. Selecting a gem shows its
 * name and info, with the OK button placed below. The EnchantItem event adds the enhancement to
 * the target and consumes the gem from both the player's inventory and the copy. configure must
 * run before the panel is shown, because onRefreshContents reads itemTarget.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuiInventoryEnhance : GuiInventory
{
	public Inventory gemInventory;
	public SimpleText txtTargetInfo;
	public SimpleText txtGemName;
	public SimpleText txtGemInfo;
	public SimpleGUIElement btnOK;
	public SimpleObject itemObject;
	public EnhancementPanel enhancementPanel;
	/// <summary>
	/// The item being enhanced, set by configure and shown again after every refresh.
	/// </summary>
	protected ItemInstance itemTarget;
	
	public override void hideItemInfo ()
	{
		txtGemInfo.setText(string.Empty);
		txtGemName.setText(string.Empty);
		
		btnOK.hide(false);
		
	}
	
	protected override void onSelect() 
	{
		if(currentSelection == null) {
			hideItemInfo();
			return;
		}
		
		ItemInstance iiGem = (ItemInstance)currentSelection.getDataObject();
		print("selected item ID: " + iiGem.def.id);
		
		txtGemName.show(false);
		txtGemName.setText(iiGem.def.name);
		txtGemInfo.show(false);

		txtGemInfo.setText(iiGem.getOtherItemInfo("\n", "\n"));
		
		
		// Centers the OK button under the gem info: x is the center of the text rect, and y is the
		// text's lower edge minus the button height.
		btnOK.setPositionScreenAbsolute(new Vector2(txtGemInfo.getTextElement().r.getCenter().x, txtGemInfo.getTextElement().r.getLowerLeft().y - btnOK.r.getHeight()));
		btnOK.show(false);
		
		
		
	}
	


	public void configure(ItemInstance itemTarget) {
		this.itemTarget = itemTarget;
		// Cleared first, so gems copied by an earlier configure do not pile up.
		gemInventory.clear();
		
		List<ItemInstance> items = GameActorPlayer.instance.inventory.getItemsByType(ItemDef.ItemType.GEM);
		foreach(ItemInstance gem in items) {
			// Copies are added by def and quantity, so the displayed gems are separate instances
			// from the player's; EnchantItem therefore has to consume from both.
			gemInventory.addItemInstances(gem.def, gem.currentQuantity);
		}
		
		// Returns the previous target's model to the pool before fetching the model of the new
		// target.
		if(itemObject.myObject != null) {
			ObjectPoolMgr.instance.returnObject(itemObject.myObject);
		}
		itemObject.setObject(null);
		itemObject.stopAnimation();
		
		itemObject.setObject(ObjectPoolMgr.instance.retrieveAutoObject(ItemDefMgr.RESOURCE_GUI_BASE + itemTarget.def.guiPrefabName));
		itemObject.animateRotation(Vector3.up, 90f, 0f, -1f, false);

		showItemInfo(itemTarget);
	
		setInventory(gemInventory);
		
		
	}
	
	/// <summary>
	/// Runs after each refresh, so a newly added enhancement appears in the target info and the
	/// enhancement panel.
	/// </summary>
	public override void onRefreshContents()
	{
		showItemInfo(itemTarget);
		enhancementPanel.showEnhancements(itemTarget);
	}

	
	public override void onEvent(SimpleGUIElement elem)
	{
		if(elem.elemData1 == "EnchantItem") {
			
			if(currentSelection != null) {
				ItemInstance iiSelected = (ItemInstance)currentSelection.getDataObject();
				// Looks up the player's own gem by def id, because the selection belongs to the
				// gemInventory copy.
				ItemInstance itemToRemove = GameActorPlayer.instance.inventory.findItembyId(iiSelected.def.id);
				// Nothing happens if the player no longer has that gem or if the target cannot
				// take more enhancements; if addEnhancement fails, its message is shown.
				if(itemToRemove != null && itemTarget.canAddEnhancements()) {
					
					string msgFail = null;
					if(itemTarget.addEnhancement(new ItemEnhancement(iiSelected.def, iiSelected.def.charges), out msgFail)) {
						GameActorPlayer.instance.inventory.consumeItemInstance(itemToRemove);
						inventoryToDisplay.consumeItemInstance(iiSelected);
						currentSelection = null;
						hideItemInfo();
						
						refreshContents();
					}
					else {
						MyGameMgr.getInstance().showMessage(msgFail);
					}
					
					
				}
				
			}
			
			
		}
		else if(elem.elemData1 == "Done") {
			// Returns to the main inventory view.
			SimpleGUI.instance.showOnlyElementsWithTags("GuiMenuTabs", "GuiInventory"); 	
		}
		
	}



}
