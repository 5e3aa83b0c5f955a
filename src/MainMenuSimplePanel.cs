/*
 * A reduced main menu with only New, Options, slot selection and Cancel. New always goes through
 * slot selection, and choosing a slot starts at once with no overwrite prompt. It uses the same
 * fade-out and onFadeOutComplete load path as the full menu, which clears and recreates the slot
 * when createNew is set.
 */
using UnityEngine;

public class MainMenuSimplePanel : SimpleEventHandler
{
	public SimpleText txtAction;
	public SimpleGUIElement[] elemGameSlots;
	
	protected string actionData;
	
	public override void onEvent(SimpleGUIElement elem)
	{
		actionData = elem.elemData1;
		if (actionData == "New")
		{
			MainMenuInit.instance.filenameToLoad = null;
			MainMenuInit.instance.createNew = true;
			MainMenuInit.instance.showAllGames = false;
			fillSlotDescriptions();
			txtAction.setText ("[New Game]");
			SimpleGUI.instance.showOnlyElementsWithTag("GuiSelectSlot");
		}
		else if (actionData == "Options")
		{
			SimpleGUI.instance.showOnlyElementsWithTag("GuiMenuOptions");
		}
		else if (actionData == "SelectSlot")
		{
			// Slot buttons are shown only after New, which set createNew, so the chosen slot is
			// wiped and recreated after the fade.
			MainMenuInit.instance.slotSelected = elem.elemInt;
			initGame ();
		}
		else if (actionData == "Cancel")
		{
			MainMenuInit.instance.filenameToLoad = null;
			MainMenuInit.instance.createNew = false;
			MainMenuInit.instance.showAllGames = false;
			// Clears the pending choices and shows this menu's own group again.
			SimpleGUI.instance.showOnlyElementsWithTag("GuiMainMenuSimple");
		}
		else if (actionData == "CM")
		{
		}
	}

	protected void fillSlotDescriptions()
	{
		for (int i=0;i<elemGameSlots.Length;i++)
		{
			elemGameSlots[i].setLabelText(GameConfig.getSaveDesc(i));
		}
	}

	///////////////////////
	// FadeOut Callbacks
	///////////////////////
	public void initGame()
	{
		SimpleGUI.instance.hideAllElements();
		GuiFadeMgr.instance.fadeOut(0f, 2f, gameObject);
	}
	
	public void onFadeOutStart()
	{
	}
	
	public void onFadeOutComplete()
	{
		CameraMgr.instance.cameraModeId = CameraMgr.Mode.Third;
		if (MainMenuInit.instance.createNew)
		{
			FileMgr.clearDirectoryFiles(MainMenuInit.instance.slotSelected);
			GameConfig.createNewGame(MainMenuInit.instance.slotSelected);
		}
		string filenameToLoad = MainMenuInit.instance.filenameToLoad;
		MainMenuInit.instance.filenameToLoad = null;
		GameConfig.loadGame(MainMenuInit.instance.slotSelected, filenameToLoad );
		
		DontDestroyOnLoad(MyGameMgr.getInstance().gameObject);
		DontDestroyOnLoad(GameActorPlayer.instance.gameObject);
		DontDestroyOnLoad(Camera.main.gameObject);
		
		GameConfig.launchGameLoader();
	}
}
