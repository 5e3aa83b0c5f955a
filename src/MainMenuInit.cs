/*
 * Sets up main menu state on Awake and records in Start whether any save slot exists. The menu
 * panels read this through the static instance, together with the slot and load choices they store
 * in its fields.
 */
using UnityEngine;

public class MainMenuInit : MonoBehaviour
{
	public static MainMenuInit instance;
	public SimpleGUIElement elem;

	public bool hasSaves;
	public bool createNew;
	public int slotSelected;
	public bool showAllGames;
	public string filenameToLoad;
	
	void Awake()
	{
		GameConfig.enableDebug = false;
		MyGameMgr.globalState = MyGameMgr.GlobalState.MAIN_MENU;
		GameMgr.setRunUpdate(false);
		instance = this;
		GameActorPlayer.instance.myTransform.position = GameObject.Find("PlayerPosition").transform.position;
	}

	void Start()
	{
		// A negative slot means no save game was found.
		int lastLoadSlot = FileMgr.getNewestSaveGameSlot();
		if (lastLoadSlot < 0)
		{
			hasSaves = false;
		}
		else
		{
			hasSaves = true;
		}
	}
}
