using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds an Inventory that is either filled from a loot def at init level TWO or handed in through
/// setInventory, and returns itself to the object pool once that inventory is empty.
/// </summary>
public class LootContainer : GameBehaviour
{
	public bool autoCreate; //	as of now, only containers with loot def ids attached to them will get auto created at start.
								//	normal loot containers will be manually attached by the scene designer, no loot def id field set

	public string lootId; //	normal loot containers will not have this set
	
	//	used during gameplay
	protected Inventory inventory;
	
	public bool removeIfEmpty = true;
	
	void Awake()
	{
		// The 2 is the update interval in seconds; autoCreate containers fill themselves in
		// onGameInit at level TWO.
		GameMgr.registerGameBehaviour(this, 2);
	}
	public override void onGameInit(GameBehaviour.InitLevel level)
	{
		if(level == GameBehaviour.InitLevel.TWO)
		{
			if(autoCreate)
			{
				generateContents();
			}
		}
	}
	public void setInventory(Inventory inv)
	{
		inventory = inv;
	}
	public void generateContents()
	{
		// Reuses an Inventory already on the object, adding one only when none exists, so repeated
		// calls never stack components.
		inventory = this.gameObject.GetComponent<Inventory>();
		
		if(inventory == null)
		{
			inventory = this.gameObject.AddComponent<Inventory>();
		}
		
		// Cleared before filling so a pooled container never keeps items from its last use.
		inventory.clear();
		// With no lootId the inventory stays empty after the clear.
		if(lootId != null)
		{
			LootDef lootDef = LootDefMgr.getLootDef(lootId);
			
			if(lootDef != null)
			{
				inventory.setGold(lootDef.generateGold());
				print ("loot container gold: " + inventory.getGold());
				List<string> listLootItemDefs = lootDef.generateLootItemDefs();
				foreach(string itemDefId in listLootItemDefs)
				{
					ItemDef itemDef = ItemDefMgr.getItemDef(itemDefId);
					inventory.addItemInstance(itemDef);
				}
			}
		}
	}
	public void onActivate()
	{
		
		
		print ("activate loot container: " +this.gameObject.name);
		
		// Expects a GuiInventoryLoot in the scene; the found instance is used without a null
		// check.
		GuiInventoryLoot guiInventory = (GuiInventoryLoot)FindObjectOfType(typeof(GuiInventoryLoot));
		guiInventory.setInventory(inventory);
		guiInventory.configure(this.gameObject.name, null, false);
		
		MyGameMgr.getInstance().pauseGame();
		
		SimpleGUI.instance.showOnlyElementsWithTag(MyGameMgr.TAG_GUI_LOOT);
	}
	public override void onGameUnpause()
	{
		// Runs the empty check on unpause, so a container emptied through the loot screen is
		// pooled as soon as the game resumes.
		onUpdate();
	}
	public override void onUpdate()
	{
		if(removeIfEmpty)
		{
			if(inventory != null)
			{
				if(inventory.isLootEmpty())
				{
					ObjectPoolMgr.instance.returnObject(gameObject);
				}
			}
		}
	}
	public override void onSceneChange()
	{
		ObjectPoolMgr.instance.returnObject(this.gameObject);
	}
}
