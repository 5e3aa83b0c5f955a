/*
 * Runs an in-app purchase shop on top of the shared inventory view; its entries come from the
 * "IAP" loot definition and its store products are queried through GoogleIAB. Each time the shop
 * is shown, preShowContents rebuilds it and queries the ids in products. On a device, Buy passes
 * the selected item's definition id to GoogleIAB.purchaseProduct, and onBuyConfirm(string) finds
 * the listed item that has a given id. In the editor a confirm dialog stands in and confirms with
 * the item directly. Granting applies each use effect, shows a message and saves the game.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GuiInventoryTradeSpecial : GuiInventory 
{
	public static GuiInventoryTradeSpecial instance;
	
	public SimpleGUIElement btnBuy;
	
	public Inventory shopInventory;
	public SimpleGUIElement elemTradeValue;

	/// <summary>
	/// Product ids passed to GoogleIAB.queryInventory each time the shop is shown.
	/// </summary>
	public static string[] products = {"iap_gold2", "iap_gold3", "iap_talent1", "iap_xp_potion", "iap_xp_potion_stack", "iap_restore_potion_stack", "iap_gem_pack"};
	
	private void Awake()
	{
		instance = this;
		
		// Binds the view to shopInventory at wake, before init has filled it.
		setInventory(shopInventory);
	}
	
	
	public override void hideItemInfo ()
	{	
		txtBasicItemInfo.setText(String.Empty);
		txtBasicItemInfo2.setText(String.Empty);
		elemTradeValue.hide(false);
		btnBuy.hide(false);
	}	
	
	
	/// <summary>
	/// The info text is the item's name followed by each use effect's description, one per line.
	/// </summary>
	protected override void onSelect()
	{		
		print("selection changed");
		GuiConfirmDialog.instance.hide();
		
		if (currentSelection == null)
		{
			hideItemInfo();
			return;
		}
		
		ItemInstance i = (ItemInstance)currentSelection.getDataObject();

		print("selected item ID: " + i.def.id);
		
		btnBuy.show(false);
		
		string desc = i.def.name;
		if (i.def.hasUseEffects())
		{
			foreach(UseEffect useEffect in i.def.useEffects)
			{
				desc += "\n" + useEffect.getDesc();
			}
		}
		
		txtBasicItemInfo.setText(desc);

		txtBasicItemInfo.show(false);


	}

	public void init()
	{	
		// The shop is cleared and refilled on every call, one item instance per id generated from
		// the "IAP" loot definition.
		shopInventory.clear();
		setInventory(shopInventory);

		
		LootDef ldef = LootDefMgr.getLootDef("IAP");
		List<string> l = ldef.generateLootItemDefs();
	
		foreach(string id in l)
		{				
			shopInventory.addItemInstance(ItemDefMgr.getItemDef(id));
		}
	
	}
	
	
	/// <summary>
	/// Searches the container's SimpleObject children for the first item whose definition id equals
	/// itemId and grants it; when nothing matches, nothing happens.
	/// </summary>
	public void onBuyConfirm(string itemId)
	{
		foreach(SimpleGUIElement elem in myContainer.getChildren())
		{
			if (elem is SimpleObject)
			{
				ItemInstance item = (ItemInstance)elem.getDataObject();
				
				if (item.def.id == itemId)
				{
					onBuyConfirm(item);		
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// A use effect whose effectId names an item definition adds effectLevel of that item to the
	/// player. Otherwise effectId is looked up as an effect definition and applied once at
	/// effectLevel. The shop entry is not removed, so the same item can be bought again.
	/// </summary>
	protected void onBuyConfirm(ItemInstance item)
	{		
		int index  = myContainer.getSelectionIndex();
		
		if (item.def.hasUseEffects())
		{
			foreach(UseEffect ufx in item.def.useEffects)
			{
				ItemDef idef = ItemDefMgr.getItemDef(ufx.effectId);
				
				if (idef != null)
				{
					GameActorPlayer.instance.inventory.addItemInstances(idef, ufx.effectLevel);
				}
				else
				{
					GameEffect fx = GameEffect.createGameEffectInstance(EffectDefMgr.getEffectDef(ufx.effectId));
					fx.effectLevel = ufx.effectLevel;
					fx.onActivate();
				}
				
				
			}
		}
		else
		{
			// An item with no use effects grants nothing and skips the message, the Buy button and
			// the save.
			print("invalid IAP item definition");
			return;
		}
		    
		string desc = "Purchase successful: \n" + item.def.name;
		
		if (item.currentQuantity > 1)
			desc += "(" + item.currentQuantity + ")";
		
		MyGameMgr.getInstance().showMessage(desc, 3);
				
		myContainer.setSelection(index);
		

		
		refreshGold();
		refreshPlayerWeight();
		
		
		// Shows Buy again, which was hidden when the purchase started in onEvent.
		btnBuy.show(true);
		
		// Saves to the active slot right after granting, so the purchase is kept.
		GameState.saveGame(GameConfig.activeSlotIndex);
	}
	
	/// <summary>
	/// Rebuilds the shop and requests product info before the base class shows the contents.
	/// </summary>
	public override void preShowContents(SimpleGUIContainer container)
	{
		init();
		initProducts();
		base.preShowContents(container);
	}

	public void initProducts()
	{
		GoogleIAB.queryInventory(products);
	}

	public override void onEvent (SimpleGUIElement elem)
	{
		string cmd = elem.elemData1;
		
		if(cmd == DialogOption.CMD_TRADE_DONE)
		{
			// Done leaves the shop by showing only the menu tabs and the inventory.
			SimpleGUI.instance.showOnlyElementsWithTags("GuiMenuTabs", "GuiInventory");
		}
		else if (cmd == DialogOption.CMD_BUY)
		{	
			MyGameMgr.getInstance().showMessage("Please Wait . . .");
			
			// The editor cannot reach the store, so the purchase goes through the confirm dialog,
			// whose CMD_BUY_CONFIRM passes the item straight to onBuyConfirm.
			if (Application.isEditor)
			{
				GuiConfirmDialog.instance.showConfirmDialog(this, false, "Are you sure you want to purchase?", getCurrentSelection().getDataObject(), DialogOption.CMD_BUY_CONFIRM, DialogOption.CMD_TRADE_CANCEL, 1f);			
			}
			else
			{
				
				ItemInstance item = (ItemInstance)getCurrentSelection().getDataObject();
				
				GoogleIAB.purchaseProduct(item.def.id);
			}

			btnBuy.hide(true);
		}
		else if (cmd == DialogOption.CMD_BUY_CONFIRM)
		{	
			onBuyConfirm((ItemInstance)elem.getDataObject());
		}
		else if (cmd == DialogOption.CMD_TRADE_CANCEL)
		{			
			
		}
		
	}
}
