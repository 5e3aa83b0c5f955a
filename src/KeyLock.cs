/*
 * A persistent lock level for this object. It is restored from save data at init level THREE,
 * written back on save, and optionally reset on scene change. Gates and chests call tryActivate:
 * it lets them proceed when there is no lock, the lock is open or the key is held. Otherwise it
 * starts lockpicking or reports that a key is needed.
 */
using UnityEngine;

public class KeyLock : GameBehaviourPersistent
{
	/// <summary>
	/// Saved as ints, so these numeric values must stay stable for existing saves.
	/// </summary>
	public enum LockLevel {Unlocked = 0, Very_Easy = 1, Easy = 2, Average = 3, Hard = 4, Very_Hard = 5, Impossible = 6}
	public string keyItemId;
	public LockLevel lockLevel = LockLevel.Average;
	public bool resetOnSceneChange;
	protected LockLevel defaultLockLevel;

	void Awake () {
		// Without a GameMgr, Awake returns before taking the default or registering, so
		// defaultLockLevel stays Unlocked.
		if (GameMgr.instance == null) return;
		defaultLockLevel = lockLevel;

		ID = generateID();
		GameMgr.registerGameBehaviour(this);
	}

	public override void onGameInit(GameBehaviour.InitLevel initLevel) {
		if (initLevel == GameBehaviour.InitLevel.THREE) {
			restoreData();
		}
	}

	public bool isLocked(){
		if (lockLevel != LockLevel.Unlocked) {
			return true;
		}
		return false;
	}

	public string getDesc(){
		if (lockLevel == LockLevel.Unlocked) {
			return "Unlocked";
		}
		// For example, Very_Hard gives "Locked (Very Hard)".
		return "Locked (" + lockLevel.ToString().Replace("_", " ") + ")";
	}

	protected void restoreData(){
		DataTable dataTable = getDataTable();
		// The current level is the fallback, so a missing entry keeps the inspector value.
		lockLevel = (KeyLock.LockLevel)dataTable.getInt(PROP_LOCK_LEVEL, (int)lockLevel);
	}

	public override void onSceneChange() {
		if (resetOnSceneChange){
			lockLevel = defaultLockLevel;
		}
	}
	public override void onGameSave() {
		DataTable dataTable = getDataTable();
		dataTable.setInt(PROP_LOCK_LEVEL, (int)lockLevel);
	}


	public void startLockpick(){
		// Lockpicking needs a Lockpick item. The message mentions a key only when keyItemId is
		// set.
		if (GameActorPlayer.instance.inventory.findItembyId("Lockpick") == null) {
			if (Util.isValid(keyItemId)) {
				MyGameMgr.getInstance().showMessage("You need a lockpick or a key.");
			}else {
				MyGameMgr.getInstance().showMessage("You need a lockpick.");
			}
			return;
		}
		
		GuiLockpick.instance.setKeyLock(this);
		SimpleGUI.instance.showOnlyElementsWithTag(MyGameMgr.TAG_GUI_LOCKPICK);
	}

	public static bool tryActivate(GameObject obj){
		KeyLock keyLock = obj.GetComponent<KeyLock>();
		if (keyLock != null && keyLock.isLocked()){
			// The key is checked before lockpicking. Holding it sets the level to Unlocked, which
			// is saved on the next save.
			if (Util.isValid(keyLock.keyItemId) && 
			    GameActorPlayer.instance.inventory.findItembyId(keyLock.keyItemId) != null) {
				GameEventLog.instance.onGameEvent("[Key unlock]\n " + ItemDefMgr.getItemDef(keyLock.keyItemId).name);
				keyLock.lockLevel = KeyLock.LockLevel.Unlocked;
				return true;
			}
			// Impossible locks can never be picked, only opened with the key.
			if (keyLock.lockLevel != KeyLock.LockLevel.Impossible){
				keyLock.startLockpick();
			}else {
				MyGameMgr.getInstance().showMessage("You need a key.");
			}
			return false;
		}
		// No KeyLock, or an unlocked one, lets the caller proceed.
		return true;
	}

	public static string PROP_LOCK_LEVEL = "lockLevel";
}
