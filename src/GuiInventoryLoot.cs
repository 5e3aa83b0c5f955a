/*
 * Shows another inventory for the player to take from, through the static instance. configure sets
 * the title, an optional pickpocket target and whether taken items are marked stolen. The
 * inherited refresh lists the loot with the gold bag first. TakeItem and TakeAll run detection
 * first and close the window when the player is caught; otherwise they copy each unit into the
 * player's inventory with its enhancements, remove it from the loot, refresh, and close once the
 * loot is empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuiInventoryLoot : GuiInventory
{
	/// <summary>
	/// Set in Awake; when several exist, the last one to awake is the one returned.
	/// </summary>
	public static GuiInventoryLoot instance;
	
	public SimpleQuad backgroundQuad;
	public SimpleText txtTitle;
	public bool itemsTakenAreStolen;
	public AudioClip clipCoins;
	
	protected GameActor pickPocketTarget;
	


	private void Awake() 
	{
		instance = this;
		if(audio == null) {
			gameObject.AddComponent(typeof(AudioSource));
		}
	}

	public override void onInit() {
		
	}


	/// <summary>
	/// onInit is empty here, so the inventory to show must come from setInventory.
	/// </summary>
	public void configure(string title, GameActor pickPocketTarget, bool itemsTakenAreStolen) {
		this.pickPocketTarget = pickPocketTarget;
		this.itemsTakenAreStolen = itemsTakenAreStolen;
		txtTitle.setText(title);
		
	}

		

	public override void hideItemInfo ()
	{

		txtBasicItemInfo.setText(string.Empty);
		txtBasicItemInfo2.setText(string.Empty);
		actionContainer.hide(false);
		
	}
	
	
	
	protected override void onSelect() 
	{
		if(currentSelection == null) {
			hideItemInfo();
			return;
		}
		
		playSelectSound();

		ItemInstance iiTarget =  (ItemInstance)currentSelection.getDataObject();
		if(iiTarget == null) {
			// The gold bag shows its amount, for example "50 Gold".
			txtBasicItemInfo.setText(inventoryToDisplay.getGold() + " Gold");
			txtBasicItemInfo.show(false);
		}
		else {
			showItemInfo(iiTarget);
		}

		
		actionContainer.show(false);
		actionContainer.layout();
		
	}

	public void playCoinsSound() {
		SoundPoolMgr.instance.playClip(gameObject, clipCoins);
	}

	public void playTakeSound() {

		SoundPoolMgr.instance.playClip(gameObject, MyGameMgr.getInstance().clipTake);
	}
	
	public override void onEvent(SimpleGUIElement elem)
	{
		if(elem.elemData1 == "TakeItem") {
			// A single take gets one detection roll.
			if(checkPickpocketDetected(1)) {
				myContainer.setSelection(-1);
				closeLootGui();
				return;
			}
			
			ItemInstance iiTarget =  (ItemInstance)currentSelection.getDataObject();
			if(iiTarget == null) {
				// the gold bag
				GameActorPlayer.instance.inventory.modifyGold(inventoryToDisplay.getGold());
				inventoryToDisplay.setGold(0);
				playCoinsSound();
			}
			else {
				
				// Adds one instance per unit; example: a quantity of 3 means three addItemInstance
				// calls. Each new instance gets fresh copies of every enhancement with its current
				// charges, and isStolen uses |= so an already stolen item stays stolen.
				for(int i = 0; i < iiTarget.currentQuantity; i++) {
					ItemInstance newItem = GameActorPlayer.instance.inventory.addItemInstance(iiTarget.def);
					newItem.isStolen |= itemsTakenAreStolen;
					foreach(ItemEnhancement iEnhance in iiTarget.listEnhancements) {
						string msgFail = null;
						newItem.addEnhancement(new ItemEnhancement(iEnhance.defSrc, iEnhance.currentCharges), out msgFail);
					}
				}
				
				
				inventoryToDisplay.removeItemInstance(iiTarget);
				playTakeSound();
				
			}

			
			// The selection is dropped before the refresh that reuses the pooled elements;
			// afterwards the first element is selected, or the window closes when nothing is left.
			currentSelection = null;
			refreshContents();
			
			if(!inventoryToDisplay.isLootEmpty()) {
				myContainer.setSelection(0);
			}
			else {
				myContainer.setSelection(-1);
				closeLootGui();
			}
			
		}
		else if(elem.elemData1 == "TakeAll") {
			// One detection roll per target; example: 20 gold and 3 items give 4 rolls, and any
			// one of them can catch the player.
			int takeAllTargetCount = 0;
			
			int goldAmount = inventoryToDisplay.getGold();
			if(goldAmount > 0) {
				takeAllTargetCount++;
			}

			List<ItemInstance> items = inventoryToDisplay.getAllItems();
			takeAllTargetCount += items.Count;
	
			
			if(checkPickpocketDetected(takeAllTargetCount)) {
				myContainer.setSelection(-1);
				closeLootGui();
				return;
			}

			// Only one sound plays: coins if there is gold, otherwise the take sound.
			if(goldAmount > 0) {
				playCoinsSound();
			}
			else {
				playTakeSound();
			}

			GameActorPlayer.instance.inventory.modifyGold(goldAmount);
			inventoryToDisplay.setGold(0);
			
			foreach(ItemInstance iiTarget in items) {
				// Items without a GUI prefab are removed from the loot below but are not added to
				// the player's inventory.
				if(iiTarget.hasGuiPrefab()) {
					takeAllTargetCount++;
					
					for(int i = 0; i < iiTarget.currentQuantity; i++) {
						ItemInstance newItem = GameActorPlayer.instance.inventory.addItemInstance(iiTarget.def);
						newItem.isStolen |= itemsTakenAreStolen;
						foreach(ItemEnhancement iEnhance in iiTarget.listEnhancements) {
							string msgFail = null;
							newItem.addEnhancement(new ItemEnhancement(iEnhance.defSrc, iEnhance.currentCharges), out msgFail);
						}
					}
	
				}

				inventoryToDisplay.removeItemInstance(iiTarget);
					
			}

			
			currentSelection = null;
			refreshContents();
			
			if(!inventoryToDisplay.isLootEmpty()) {
				myContainer.setSelection(0);
			}
			else {
				myContainer.setSelection(-1);
				closeLootGui();
			}
			

			
		}
		else if(elem.elemData1 == "ConfirmLootWorld") {
			object o = elem.getDataObject();
			if(o != null) {
				// The element's data object is cast to LootWorld, and that loot's takeItem is
				// called.
				LootWorld lootW = (LootWorld)o;
				if(lootW != null) {
					lootW.takeItem();
				}
			}
			
		}
		
	}

	/// <summary>
	/// Detection only counts when the detecting actor is on the friendly layer; that costs 100
	/// reputation, applied through modifyReputationWithMax with HATED.
	/// </summary>
	protected bool checkPickpocketDetected(int numChecks) {
		// With no pickpocket target this always returns false. Otherwise checkDetected is called
		// up to numChecks times, stopping at the first detection that counts.
		if(pickPocketTarget != null) {
			
		
			for(int c = 0; c < numChecks; c++) {
				GameActor detectedBy = GameActorPlayer.instance.checkDetected();

				if(detectedBy != null && detectedBy.gameObject.layer == MyGameMgr.LAYER_FRIENDLY) {
					
					GameActorPlayer.instance.modifyReputationWithMax(-100, Factions.FactionStandingId.HATED);
					MyGameMgr.getInstance().showMessage("You were caught!");
					return true;
				}
			}
		}
	
		return false;
	}
	
	public override void preShowContents(SimpleGUIContainer container) {
		Debug.Log("preShowContents: Equip");
		configFilterTarget();
		
		setFilterCategory(-1);
		refreshContents();
		
		// The loot view hides the player model preview.
		MyGameMgr.getInstance().hidePlayerModelGui();
		
	}
	

	public override void preHideContents(SimpleGUIContainer container) {
		Debug.Log("preHideContents: Equip");
		base.preHideContents(container);
		
	}

	/// <summary>
	/// Selects the first element once the show is done, but only when loot remains.
	/// </summary>
	public override void postShowContents(SimpleGUIContainer container) {
		if(!inventoryToDisplay.isLootEmpty()) {
			myContainer.setSelection(0);
		}

	}

	public override void onRefreshContents() {}
	
	/// <summary>
	/// Switches back to the game GUI and unpauses the game if it is paused.
	/// </summary>
	protected void closeLootGui() {
		SimpleGUI.instance.showOnlyElementsWithTag(MyGameMgr.TAG_GUI_GAME);
		if(GameMgr.instance.isGamePaused()) {
			GameMgr.instance.unpauseGame();
		}
	}
	
}
