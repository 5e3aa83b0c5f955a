/*
 * Runs a merchant trade screen on top of the shared inventory view, switching the displayed
 * inventory between the merchant's stock and the player's own. initTrade must run first: it stores
 * the NPC, refills shopInventory from the merchant's loot definition and enters buy mode.
 * Selecting an item shows its price and the matching Buy or Sell button. Pressing that button
 * opens GuiConfirmDialog, and the confirm command comes back through onEvent to onBuyConfirm or
 * onSellConfirm, which move the item and the gold. tradeMode, set only by setMode, decides the
 * price factor, which button appears and which confirm path applies.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GuiInventoryTrade : GuiInventory 
{
	/// <summary>
	/// Set in Awake so other code can reach the trade screen; the last instance to wake replaces
	/// any earlier one.
	/// </summary>
	public static GuiInventoryTrade instance;
	
	public SimpleGUIElement btnBuy;
	public SimpleGUIElement btnSell;
	
	public Inventory shopInventory;
	public SimpleGUIElement elemTradeValue;
	
	/// <summary>
	/// Raised by the done command and cleared by setMode; nothing in this class reads it, so the
	/// code that opened the trade has to poll it.
	/// </summary>
	public bool isDone = false;
	
	/// <summary>
	/// Holds DialogOption.CMD_TRADE_MODE_BUY or CMD_TRADE_MODE_SELL, compared by string equality;
	/// any other value shows neither trade button in onSelect and gets the sell factor from
	/// getGoldFactor.
	/// </summary>
	protected string tradeMode;
	
	/// <summary>
	/// Needed when selling to check merchantBuyStolenItems; null until initTrade runs.
	/// </summary>
	protected GameActorNpc currentNpc;
	
	private void Awake()
	{
		instance = this;
	}
	
	public override void hideItemInfo ()
	{	
		txtBasicItemInfo.setText(String.Empty);
		txtBasicItemInfo2.setText(String.Empty);
		elemTradeValue.hide(false);
		btnBuy.hide(false);
		btnSell.hide(false);
	}	
	
	/// <summary>
	/// Any open confirm dialog is hidden first, so a pending confirm is dropped whenever the
	/// selection changes.
	/// </summary>
	protected override void onSelect()
	{		
		print("selection changed");
		GuiConfirmDialog.instance.hide();
		
		// An empty selection, or an element without an item, clears the info panel and hides both
		// buttons.
		if (currentSelection == null)
		{
			hideItemInfo();
			return;
		}
		
		ItemInstance i = (ItemInstance)currentSelection.getDataObject();
		
		if (i == null)
		{
			hideItemInfo();
			return;
		}

		print("selected item ID: " + i.def.id);
		
		elemTradeValue.show(false);
		showItemInfo(i);
		
		if (tradeMode == DialogOption.CMD_TRADE_MODE_BUY)
		{
			// The buy price uses GOLD_FACTOR_BUY, the same factor that onBuyConfirm charges.
			elemTradeValue.setLabelText(String.Empty + i.getGoldValue(GOLD_FACTOR_BUY));
			btnBuy.show(false);
			btnSell.hide(false);
		}
		else if (tradeMode == DialogOption.CMD_TRADE_MODE_SELL)
		{
			int val  = i.getGoldValue(GOLD_FACTOR_SELL);
			
			// Quest items are priced at zero in sell mode, and a zero value hides the Sell button,
			// so they cannot be sold from this screen.
			if (i.def.questId != null)
				val = 0;

			elemTradeValue.setLabelText(String.Empty + val);
			btnBuy.hide(false);			
			
			if (val == 0)
			{
				btnSell.hide(false);
			}
			else
				btnSell.show(false);

		}
	}
	
	public void initTrade(GameActorNpc actorNpc)
	{
		currentNpc = actorNpc;
		
		// The shop is cleared before it is shown, so stock from an earlier trade does not carry
		// over; each generated id then adds one item instance.
		shopInventory.clear();
		setInventory(shopInventory);
		
		
		LootDef ldef = LootDefMgr.getLootDef(actorNpc.merchantLootDefId);
		List<string> l = ldef.generateLootItemDefs();
	
		foreach(string id in l)
		{				
			shopInventory.addItemInstance(ItemDefMgr.getItemDef(id));
		}

		// always start as buying
		setMode(DialogOption.CMD_TRADE_MODE_BUY);
	}
	
	/// <summary>
	/// Resets isDone, clears the selection and hides both buttons, so an item must be selected
	/// again in the new mode before anything can be bought or sold.
	/// </summary>
	public void setMode(string tradeMode)
	{
		this.tradeMode = tradeMode;
		
		isDone = false;
		
		myContainer.clearSelection();
		
		btnBuy.hide(true);
		btnSell.hide(true);
	}
	
	public override float getGoldFactor()
	{
		if (tradeMode == DialogOption.CMD_TRADE_MODE_BUY)
			return GOLD_FACTOR_BUY;
		
		return GOLD_FACTOR_SELL;
	}

	/// <summary>
	/// The guard drops a confirm whose item has already left the player's inventory. The selection
	/// index is read before the element is removed, so setSelection(index) lands on whatever now
	/// fills that slot.
	/// </summary>
	public void onSellConfirm(ItemInstance item)
	{		
		if (!GameActorPlayer.instance.inventory.containsItemInstance(item))
		{
			return;
		}
		int index  = myContainer.getSelectionIndex();
		
		GameActorPlayer.instance.inventory.modifyGold(item.getGoldValue(GOLD_FACTOR_SELL));

		GameActorPlayer.instance.inventory.removeItemInstance(item);
		
		removeElement(myContainer.getSelection());
		myContainer.setSelection(index);
		
		refreshGold();
		refreshPlayerWeight();
	}
	
	public void onBuyConfirm(ItemInstance item)
	{
		if (!shopInventory.containsItemInstance(item))
		{
			return;
		}
		// If consumeGold returns false, gold and both inventories stay unchanged. On success the
		// item's full quantity goes to the player and the shop entry is removed.
		if (!GameActorPlayer.instance.inventory.consumeGold(item.getGoldValue(GOLD_FACTOR_BUY)))
		{
			MyGameMgr.getInstance().showMessage("Not enough gold");
			return;
		}
		
		int index  = myContainer.getSelectionIndex();
		
		GameActorPlayer.instance.inventory.addItemInstances(item.def, item.currentQuantity);		
		shopInventory.removeItemInstance(item);
		
		removeElement(myContainer.getSelection());
		myContainer.setSelection(index);
		
		refreshGold();
		refreshPlayerWeight();
	}

	/// <summary>
	/// Commands arrive as the element's elemData1 string. Confirm commands carry the item as the
	/// element's data object, which was passed in when the dialog was opened.
	/// </summary>
	public override void onEvent (SimpleGUIElement elem)
	{
		string cmd = elem.elemData1;
		
		if (cmd == DialogOption.CMD_TRADE_MODE_BUY)
		{
			// Switching mode swaps the displayed inventory first, then setMode resets the
			// selection, then refreshContents redraws the list.
			setInventory(shopInventory);
			setMode(DialogOption.CMD_TRADE_MODE_BUY);
			refreshContents();
		}
		
		else if (cmd == DialogOption.CMD_TRADE_MODE_SELL)
		{
			setInventory(GameActorPlayer.instance.inventory);
			setMode(DialogOption.CMD_TRADE_MODE_SELL);
			refreshContents();
		}
		else if(cmd == DialogOption.CMD_TRADE_DONE)
		{
			isDone = true;
		}
		else if (cmd == DialogOption.CMD_BUY)
		{			
			hideItemInfo();
			GuiConfirmDialog.instance.showConfirmDialog(this, false, "Are you sure you want to purchase?", getCurrentSelection().getDataObject(), DialogOption.CMD_BUY_CONFIRM, DialogOption.CMD_TRADE_CANCEL, 1f);			
		}
		
		else if (cmd == DialogOption.CMD_BUY_CONFIRM)
		{	
			onBuyConfirm((ItemInstance)elem.getDataObject());
		}
		
		else if (cmd == DialogOption.CMD_SELL)
		{
			hideItemInfo();
			ItemInstance itemI = (ItemInstance) getCurrentSelection().getDataObject();
			
			// A stolen item is refused, before any dialog opens, unless the current merchant buys
			// stolen goods.
			if (itemI.isStolen && !currentNpc.merchantBuyStolenItems)
			{
				MyGameMgr.getInstance().showMessage("Sorry, I do not buy stolen goods.");
			}
			else
				GuiConfirmDialog.instance.showConfirmDialog(this, false, "Are you sure you want to sell?", getCurrentSelection().getDataObject(), DialogOption.CMD_SELL_CONFIRM, DialogOption.CMD_TRADE_CANCEL, 1f);
		}
		
		else if (cmd == DialogOption.CMD_SELL_CONFIRM)
		{						
			onSellConfirm((ItemInstance)elem.getDataObject());
		}
		else if (cmd == DialogOption.CMD_TRADE_CANCEL)
		{			
			
		}
		
	}
}
