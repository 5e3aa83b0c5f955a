using UnityEngine;
using System.Collections.Generic;

public class Jail : MonoBehaviour
{
	public static Jail instance;
	public LootChest chest;
	public KeyLock cellLock;

	void Awake(){
		instance = this;
	}

	void Start () {
	
	}
	
	/// <summary>
	/// Unlocks the cell so the player can leave.
	/// </summary>
	public void onReleaseJail(){
		if (cellLock != null){
			cellLock.lockLevel = KeyLock.LockLevel.Unlocked;
		}
		GameEventLog.instance.onGameEvent("Your jail sentence is complete.");
	}

	/// <summary>
	/// Locks the cell as Impossible so it cannot be picked, then strips stolen items, lockpicks and
	/// cell keys before boxing the rest.
	/// </summary>
	public void onSendToJail(){
		if (cellLock != null){
			cellLock.lockLevel = KeyLock.LockLevel.Impossible;
		}

		// get rid of stolen items across all chests
		GameActorPlayer.instance.inventory.clearStolenItems();

		// eliminate detected lockpicks
		GameActorPlayer.instance.inventory.clearItemId("Lockpick");

		// eliminate jail cell keys
		GameActorPlayer.instance.inventory.clearItemId("JailCellKey");

		// snag all items and stick in a chest
		if (chest != null) {
			// The remaining items are copied into the chest before the inventory is cleared.
			List<ItemInstance> items = GameActorPlayer.instance.inventory.getAllItems();
			chest.addContents(items);
			GameActorPlayer.instance.inventory.clearItems();
		}
	}
}
