/*
 * A persistent loot container. At init level TWO it adds an Inventory and fills it from saved
 * data, or from the LootDef named by lootId when none exists. onActivate checks conditions, then
 * KeyLock, then a debounce. It then either plays the open animation and shows the loot GUI near
 * its end, or shows the GUI straight away if already open. Saving writes the inventory and the
 * open flag.
 */
using UnityEngine;
using System.Collections.Generic;

/*
 * holds items, has pick locks
 * animated to open; condition options to open
 */
public class LootChest : GameBehaviourPersistent
{
	public string lootId = "Empty";
	public string animOpen = "open";
	public bool isOpen;
	public GameObject objHilight;
	public ConditionDef[] unlockConditions;

	public bool itemsTakenAreStolen;

	protected ConditionalDataDef condDataDef;
	protected float timeLastActivate;
	protected float animDuration;

	protected Inventory inventory;
	
	void Awake () {
		ID = generateID();
		GameMgr.registerGameBehaviour(this);

		if (animation != null && animation[animOpen] != null) {
			// For example, a 1.0 second clip gives 0.7 seconds and a 0.2 second clip gives 0.
			animDuration = animation[animOpen].length;
			animDuration -= .3f;		// fudge that is when to pull up inventory
			if (animDuration < 0f) {
				animDuration = 0f;
			}
		}

		condDataDef = new ConditionalDataDef();
		for (int i = 0; i < unlockConditions.Length; ++i){
			if (unlockConditions[i] != null) {
				condDataDef.addCondition(unlockConditions[i]);
			}
		}		
	}

	public override void onGameInit(GameBehaviour.InitLevel level) {
		if (level == GameBehaviour.InitLevel.TWO){
			// The Inventory exists only from this point, so addContents, onGameTick and saving
			// rely on this init having run.
			inventory = gameObject.AddComponent<Inventory>();
			updateContents();
		}
	}

	// frequency update
	public override void onGameTick() {
		// The highlight is switched off once the loot is empty and is not switched back on.
		if (objHilight != null && objHilight.active && inventory.isLootEmpty()) {
			objHilight.SetActiveRecursively(false);
		}
	}

	public static string PROP_IS_OPEN = "isOpen";
	//
	// add list of ItemInstance to chest
	//
	public void addContents(List<ItemInstance> listItems){
		foreach (ItemInstance ii in listItems){
			// Each unit is added as a separate instance: quantity 3 becomes three addItemInstance
			// calls, each with copied enhancements. Any failure message is discarded.
			for (int i = 0; i < ii.currentQuantity; ++i){
				ItemInstance ii2 = inventory.addItemInstance(ii.def);
				foreach (ItemEnhancement ie in ii.listEnhancements) {
					string msgFail = null;
					ii2.addEnhancement(new ItemEnhancement(ie.defSrc, ie.currentCharges), out msgFail);		// ignore toast message, should already have it
				}
			}
		}
	}

	public void transferContents(Inventory inventoryDest){
		// Gold moves first and the chest's gold is zeroed, so gold is not duplicated.
		inventoryDest.modifyGold(inventory.getGold());
		inventory.setGold(0);

		List<ItemInstance> listItems = inventory.getAllItems();
		foreach (ItemInstance ii in listItems){
			// Items without a GUI prefab are not copied, but they are still removed from the chest
			// below.
			if (ii.hasGuiPrefab()){
				for (int i = 0; i < ii.currentQuantity; ++i){
					ItemInstance ii2 = inventoryDest.addItemInstance(ii.def);
					foreach (ItemEnhancement ie in ii.listEnhancements) {
						string msgFail = null;
						ii2.addEnhancement(new ItemEnhancement(ie.defSrc, ie.currentCharges), out msgFail);		// ignore toast message, should already have it
					}
				}
			}
			inventory.removeItemInstance(ii);
		}
	}

	protected void updateContents(){
		if (hasDataTable()){
			DataTable dataTable = getDataTable();
			inventory.loadData(dataTable);
			// This local shadows the field. open(false) sets the field and plays the animation
			// without sound or GUI.
			bool isOpen = dataTable.getBool(PROP_IS_OPEN);
			if (isOpen) {
				open(false);
			}
		}else {
			// Fresh loot is generated only when no saved data exists, so a saved chest keeps its
			// contents.
			LootDef lootDef = LootDefMgr.getLootDef(lootId);
			if (lootDef != null) {
				inventory.setGold(lootDef.generateGold());
				print ("loot chest gold: " + inventory.getGold());

				List<string> listItemDefs = lootDef.generateLootItemDefs();
				foreach (string id in listItemDefs) {
					ItemDef itemDef = ItemDefMgr.getItemDef(id);
					inventory.addItemInstance(itemDef);
				}
			}
		}
	}

	public override void onGameSave() {
		DataTable dataTable = getDataTable();

		if (dataTable == null) {
			LogMgr.log(MyGameMgr.LOG_DATA, "*****Chest has no ID assignged!");
			return;
		}

		inventory.saveData(dataTable);
		dataTable.setBool(PROP_IS_OPEN, isOpen);
	}

	protected void open(bool wasActivated){
		isOpen = true;
		if (animation != null) {
			animation.CrossFade(animOpen);
		}

		if (wasActivated) {
			if (audio != null) {
				audio.Play();
			}
			// The GUI is delayed by animDuration so it appears just before the animation ends.
			Invoke("showInventory", animDuration);
		}
	}
	
	public void onActivate(){
		if (!condDataDef.isConditionsMet()){
			MyGameMgr.getInstance().showMessage("The chest is sealed.");
			return;
		}

		if (!KeyLock.tryActivate(gameObject)) {
			return;
		}

		// timeLastActivate is set only when opening, so once the chest is open, activations pass
		// this check freely.
		if (Time.time - timeLastActivate < animDuration) {
			return;
		}

		print ("activate loot container: " + gameObject.name);

		if (!isOpen) {
			timeLastActivate = Time.time;
			open(true);
		}else {
			showInventory();
		}
	}

	protected void showInventory(){
		// Assumes a GuiInventoryLoot exists in the scene; it is looked up on every call.
		GuiInventoryLoot guiInventoryLoot = (GuiInventoryLoot)FindObjectOfType(typeof(GuiInventoryLoot));
		guiInventoryLoot.setInventory(inventory);
		guiInventoryLoot.configure(gameObject.name, null, itemsTakenAreStolen);

		// The game stays paused while the loot GUI is shown.
		MyGameMgr.getInstance().pauseGame();
		SimpleGUI.instance.showOnlyElementsWithTag(MyGameMgr.TAG_GUI_LOOT);
	}
}
