/*
 * Places a single pickup in the world for the item def named by itemId and remembers whether it
 * was taken. Awake validates the id, registers the behaviour and builds its conditions; at init
 * level THREE, restoreState hides the item if it was looted or its conditions fail. onActivate
 * either takes the item at once or asks for confirmation first. takeItem moves it into the
 * player's inventory, hides it and sets isLooted, which onGameSave writes out.
 */
using UnityEngine;

public class LootWorld : GameBehaviourPersistent
{
	public bool resetOnSceneChange; //	if this world item should reset after the scene changes
	public string itemId =string.Empty;
	public bool isStealing;
	
	protected bool isLooted;
	
	public static string PROP_IS_LOOTED = "isLooted";
	
	public ConditionDef[] activeConditions;
	protected ConditionalDataDef condDataDef;
	
	private void Awake()
	{
		// Without a game manager nothing is set up, so the object stays unregistered.
		if(GameMgr.instance == null)
		{
			return;
		}
		
		if(rigidbody != null)
		{
			if(!rigidbody.isKinematic)
			{
				rigidbody.Sleep();	//	this was to prevent havijng just instantiated items jumping out of the way of the player,
									//	but it does not work because we cant seem to add a force to it straight away... or anything,
									//	and so we have to disable it at the prefab level for now
			}
		}
		{
			// An unknown item id stops setup here: the object gets no ID, is not registered and
			// has no conditions built.
			if(ItemDefMgr.getItemDef(itemId)==null)
			{
				Debug.LogError("Invalid loot world item id: " + itemId);
				
				return;
			}
			
			ID = generateID();
			
			GameMgr.registerGameBehaviour(this);

			name = ItemDefMgr.getItemDef(itemId).name;
			
			condDataDef = new ConditionalDataDef();
			for (int i=0; i<activeConditions.Length; i++) {
				if(activeConditions[i] != null)
				{
					condDataDef.addCondition(activeConditions[i]);
					
				}
			}
			
		}
	}
	public override void onGameInit(GameBehaviour.InitLevel level)
	{
		if(level == GameBehaviour.InitLevel.THREE)
		{
			restoreState();
		}
		
	}
	
	protected void restoreState()
	{
		DataTable data = getDataTable();
		isLooted = data.getBool(PROP_IS_LOOTED);
		
		// A looted item stays hidden whatever its conditions say; an unlooted one is hidden only
		// while its conditions are unmet.
		if(isLooted)
		{
			GameUtil.setActiveState(gameObject, false);
		}
		else
		{
			if(!condDataDef.isConditionsMet())
			{
				GameUtil.setActiveState(gameObject, false);
			}
		}
	}
	
	public override void onSceneChange()
	{
		// Clearing the table and marking it non-persistent drops the stored looted flag for this
		// item.
		if(resetOnSceneChange)
		{
			//	reset state      
			DataTable data = getDataTable();
			data.persistent = false;
			data.clear();
		}
	}
	public override void onGameSave()
	{
		DataTable data = getDataTable();
		data.setBool(PROP_IS_LOOTED, isLooted);
	}
	
	public void onActivate()
	{
		if(isLooted)
		{
			return;
		}
		
		if(!condDataDef.isConditionsMet())
		{
			return;
		}
		
		string confirmMessage = string.Empty;
		
		bool doConfirm = false;		
		ItemDef itemDef = ItemDefMgr.getItemDef(itemId);
		// Furniture is checked first, so stolen furniture still shows the pick-up prompt; ordinary
		// items that are not being stolen are taken without a dialog.
		if(itemDef.type == ItemDef.ItemType.FURNITURE)
		{
			doConfirm = true;
			
			confirmMessage = "Pick up this item?";
		}
		else if(isStealing)
		{
			doConfirm = true;
			
			confirmMessage = "Steal this item?";
		}
			
		if(doConfirm)
		{	
			GuiConfirmDialog.instance.showConfirmDialog(GuiInventoryLoot.instance, false, confirmMessage, this, "ConfirmLootWorld", "Cancel", 1);
		}
		else
		{
				takeItem();
		}
	}
	
	public void takeItem()
	{
		// This guard stops a second call from adding the item to the inventory twice.
		if(isLooted)
			return;
		
		if(audio != null)
		{
			audio.Play();
		}
		else
		{
			SoundPoolMgr.instance.playClip(this.gameObject, MyGameMgr.getInstance().clipTake);
		}
		
		ItemInstance itemInstance = GameActorPlayer.instance.inventory.addItemInstance(ItemDefMgr.getItemDef(itemId));
		itemInstance.isStolen = isStealing;
		
		GameEventLog.instance.onGameEvent("Item: " + ItemDefMgr.getItemDef(itemId).name);
		
		isLooted = true;
		
		gameObject.SetActiveRecursively(false);
		
		if(isStealing)
		{		
			// Only a detector on the friendly layer costs reputation and shows the caught message;
			// any other detector has no effect here.
			GameActor detector = GameActorPlayer.instance.checkDetected();
			
			if(detector != null && detector.gameObject.layer == MyGameMgr.LAYER_FRIENDLY)
			{
				GameActorPlayer.instance.modifyReputationWithMax(-100, Factions.FactionStandingId.HATED);
					
				MyGameMgr.getInstance().showMessage("You were caught!");	
			}
		}
		
	}
	
	
}
