/*
 * Saves and restores pickups lying in the world. WorldItems add and remove themselves from a list
 * kept here. onGameSave writes a count, then for each item its id, position, rotation, quantity
 * and enhancements under keys of the form "obj.index.field". At init level THREE, restoreContents
 * creates one new item per saved entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorldObjectStore : GameBehaviourPersistent
{
	public static WorldObjectStore instance;
	public static string PROP_WORLD_ITEM_COUNT = "worldItemCount";
	protected List<WorldItem> listWorldItems = new List<WorldItem>();
	

	private void Awake() 
	{
		// Whichever store ran Awake last becomes the shared instance.
		instance = this;

		ID = generateID();
		GameMgr.registerGameBehaviour(this);
	}

	public override void onGameInit(InitLevel level) 
	{
		if (level==InitLevel.THREE) {
			restoreContents();
		}
	}
	
	public void addWorldItem(WorldItem worldItem) 
	{
		// Duplicate registrations are ignored, so each item is saved only once.
		if (!listWorldItems.Contains(worldItem)) {
			listWorldItems.Add(worldItem);
		}
	}
	
	public void removeWorldItem(WorldItem worldItem) 
	{
		listWorldItems.Remove(worldItem);
	}

	protected void restoreContents()
	{
		DataTable dataTable = getDataTable();
		int numItems = dataTable.getInt(PROP_WORLD_ITEM_COUNT);
		// The saved count bounds the loop; any keys with higher indexes left in the table are
		// never read.
		for (int i=0;i<numItems;i++) {
			string id = dataTable.getString(getBaseDataId(i, "id"), string.Empty);
			Vector3 pos = dataTable.getVector3(getBaseDataId(i, "pos"));
			Vector3 rot = dataTable.getVector3(getBaseDataId(i, "rot"));
			WorldItem worldItem = MyGameMgr.createWorldItem(ItemDefMgr.getItemDef(id), pos, Quaternion.Euler(rot)).GetComponent<WorldItem>();
			// An entry with no quantity key restores as 1.
			worldItem.quantity = dataTable.getInt(getBaseDataId(i, "qty"), 1);
			ItemEnhancement.loadList(dataTable, getBaseDataId(i, string.Empty), worldItem.listEnhancements);
		}
	}
	
	protected string getBaseDataId(int index, string suffix) 
	{
		// For example, index 2 with suffix "pos" gives "obj.2.pos"; an empty suffix gives
		// "obj.2.", which serves as the key prefix for enhancements.
		return "obj." + index + "." + suffix;
	}
	
	public override void onGameSave()
	{
		DataTable dataTable = getDataTable();
		dataTable.setInt(PROP_WORLD_ITEM_COUNT, listWorldItems.Count);
		int count=0;
		foreach (WorldItem worldItem in listWorldItems) {
			dataTable.setString(getBaseDataId(count, "id"), worldItem.itemId);
			dataTable.setVector3(getBaseDataId(count, "pos"), worldItem.transform.position);
			dataTable.setVector3(getBaseDataId(count, "rot"), worldItem.transform.rotation.eulerAngles);
			dataTable.setInt(getBaseDataId(count, "qty"), worldItem.quantity);
			ItemEnhancement.saveList(dataTable, getBaseDataId(count, string.Empty), worldItem.listEnhancements);
			count++;
		}
	}
}
