/*
 * Drives the full main menu by dispatching each button's elemData1 as a command. Commands set
 * MainMenuInit's createNew, showAllGames, slotSelected and filenameToLoad fields and switch the
 * visible GUI groups by tag. Commands that start a game call initGame, which hides the GUI and
 * fades out with this object. onFadeOutComplete then uses actionData and those fields to create or
 * load the slot, keeps the manager, player and camera across the scene change, and launches the
 * loader. Loading passes first through a slot list and then through a per-slot file list.
 */
using UnityEngine;
using System.IO;

public class MainMenuPanel : SimpleEventHandler
{
	public SimpleText txtAction;
	public SimpleGUIElement[] elemGameSlots;
	public SimpleGUIContainer containerLoadGameDetails;
	public SimpleGUIElement[] elemLoadGameDetails;
	
	/// <summary>
	/// Kept after dispatch so onFadeOutComplete can tell a "Continue" apart from other ways of
	/// starting.
	/// </summary>
	protected string actionData;
	
	public override void onEvent(SimpleGUIElement elem)
	{
		onMenuAction(elem.elemData1, elem.elemInt);
	}

	public void onMenuAction(string actionDataCmd, int actionDataInt)
	{
		actionData = actionDataCmd;
		if (actionData == "New")
		{
			MainMenuInit.instance.filenameToLoad = null;
			MainMenuInit.instance.createNew = true;
			MainMenuInit.instance.showAllGames = false;
			// With no saves, New skips slot selection and starts in slot 0.
			if (MainMenuInit.instance.hasSaves)
			{
				fillSlotDescriptions();
				txtAction.setText ("[New Game]");
				SimpleGUI.instance.showOnlyElementsWithTag("GuiSelectSlot");
			}
			else
			{
				MainMenuInit.instance.filenameToLoad = null;
				MainMenuInit.instance.createNew = true;
				MainMenuInit.instance.showAllGames = false;
				MainMenuInit.instance.slotSelected = 0;
				initGame ();
			}
		}
		else if (actionData == "Quickstart")
		{
			GameConfig.enableDebug = true;
			MainMenuInit.instance.filenameToLoad = null;
			MainMenuInit.instance.createNew = true;
			MainMenuInit.instance.showAllGames = false;
			MainMenuInit.instance.slotSelected = 0;
			initGame ();
		}
		else if (actionData == "Continue")
		{
			MainMenuInit.instance.filenameToLoad = null;
			MainMenuInit.instance.createNew = false;
			MainMenuInit.instance.showAllGames = false;
			initGame();
		}
		else if (actionData == "Load")
		{
			MainMenuInit.instance.filenameToLoad = null;
			MainMenuInit.instance.createNew = false;
			MainMenuInit.instance.showAllGames = true;
			fillSlotDescriptions();
			txtAction.setText ("[Load Game]");
			SimpleGUI.instance.showOnlyElementsWithTag("GuiSelectSlot");
		}
		else if (actionData == "Options")
		{
			SimpleGUI.instance.showOnlyElementsWithTag("GuiMenuOptions");
		}
		else if (actionData == "SelectSlot")
		{
			// showAllGames decides what a slot click means: after Load it lists that slot's files,
			// and after New it starts there, asking first when the slot already has files.
			MainMenuInit.instance.slotSelected = actionDataInt;
			if (MainMenuInit.instance.showAllGames)
			{
				fillLoadGameDetails();
				SimpleGUI.instance.showOnlyElementsWithTag("GuiSelectGame");
			}
			else
			{
				if (FileMgr.hasGameFiles(MainMenuInit.instance.slotSelected))
				{
					// "ConfirmNew" and "CancelNew" are handled as commands further down this
					// method.
					GuiConfirmDialog.instance.showConfirmDialog(this, false, "Overwrite existing game?", null, "ConfirmNew", "CancelNew", 1.0f );
				}
				else
				{
					initGame();
				}
			}
		}
		else if (actionData == "ConfirmNew")
		{
			initGame();
		}
		else if (actionData == "CancelNew")
		{
			//nop
		}
		else if (actionData == "SelectGame")
		{
			if (containerLoadGameDetails.getSelection() != null)
			{
				// elemData2 holds the file name set by fillLoadGameDetails, or null for an "Empty"
				// row, so picking an empty row starts nothing.
				MainMenuInit.instance.filenameToLoad = containerLoadGameDetails.getSelection().elemData2;
				if (MainMenuInit.instance.filenameToLoad != null)
				{
					initGame();
				}
				else
				{
					print ("save game file does not exist");
				}
			}
		}
		else if (actionData == "EmailGame")
		{
			if (containerLoadGameDetails.getSelection() == null)
			{
				return;
			}
			MainMenuInit.instance.filenameToLoad = containerLoadGameDetails.getSelection().elemData2;
			if (MainMenuInit.instance.filenameToLoad == null)
			{
				print ("save game file does not exist");
				return;
			}

			// Reads the chosen save's bytes and writes them one by one through the save game
			// stream. That stream's memory buffer is then written to save.bin under the persistent
			// data path, replacing any earlier file.
			byte[] fileBytes = JCloudDocument.FileReadAllBytes(MainMenuInit.instance.filenameToLoad);
			print ("saving game for email, bytes: " + fileBytes.Length);

			FileWriteStream fWrite = FileMgr.getSaveGameStream();
			for (int i=0;i<fileBytes.Length;i++)
			{
				fWrite.writeByte(fileBytes[i]);
			}
			fWrite.close();

			string outFilename = Application.persistentDataPath + "/save.bin";
			Debug.Log("saving file: " + outFilename);
			FileStream output = new FileStream(outFilename, FileMode.Create);
			BinaryWriter writer = new BinaryWriter(output);
			writer.Write (fWrite.ms.ToArray ());
			writer.Close();
			int n = fWrite.ms.ToArray().Length;
			print ("wrote game for email, bytes: " + n);
		}
		else if (actionData == "Cancel")
		{
			MainMenuInit.instance.filenameToLoad = null;
			MainMenuInit.instance.createNew = false;
			MainMenuInit.instance.showAllGames = false;
			if (MainMenuInit.instance.hasSaves)
			{
				SimpleGUI.instance.showOnlyElementsWithTag(MyGameMgr.TAG_GUI_MAIN_MENU);
			}
			else
			{
				SimpleGUI.instance.showOnlyElementsWithTag(MyGameMgr.TAG_GUI_MAIN_MENU_SIMPLE);
			}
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

	protected void fillLoadGameDetails()
	{
		string[] filenames = FileMgr.getSaveGameFilenameAll(MainMenuInit.instance.slotSelected);
		for (int i=0;i<elemLoadGameDetails.Length;i++)
		{
			elemLoadGameDetails[i].elemData2 = null;
			string displayText = "Empty";
			// When no file list is returned, every row reads "Empty" with no file name; otherwise
			// only rows past the file count do.
			if (filenames != null && i < filenames.Length)
			{
				displayText = GameConfig.getSaveDesc(filenames[i]);
				elemLoadGameDetails[i].elemData2 = filenames[i];
			}
			elemLoadGameDetails[i].setLabelText(displayText);
		}
	}

	///////////////////////
	// FadeOut Callbacks
	///////////////////////
	public void initGame()
	{
		SimpleGUI.instance.hideAllElements();
		// This game object is handed to the fade, and the callbacks below are defined on it.
		GuiFadeMgr.instance.fadeOut(0f, 2f, gameObject);
	}

	public void onFadeOutStart()
	{
	}

	public void onFadeOutComplete()
	{
		if (actionData == "Continue")
		{
			// Continue never sets a slot, so the newest save slot is looked up here, when the game
			// actually starts.
			MainMenuInit.instance.slotSelected = FileMgr.getNewestSaveGameSlot();
		}

		CameraMgr.instance.cameraModeId = CameraMgr.Mode.Third;
		if (MainMenuInit.instance.createNew)
		{
			// A new game clears the slot's files and creates the game, then falls through to load
			// that same slot.
			FileMgr.clearDirectoryFiles(MainMenuInit.instance.slotSelected);
			GameConfig.createNewGame(MainMenuInit.instance.slotSelected);
		}
		string filenameToLoad = MainMenuInit.instance.filenameToLoad;
		// Copied out and cleared on the shared instance, so the choice is not carried past this
		// load.
		MainMenuInit.instance.filenameToLoad = null;
		GameConfig.loadGame(MainMenuInit.instance.slotSelected, filenameToLoad );

		// These objects must outlive the scene change that the game loader performs.
		DontDestroyOnLoad(MyGameMgr.getInstance().gameObject);
		DontDestroyOnLoad(GameActorPlayer.instance.gameObject);
		DontDestroyOnLoad(Camera.main.gameObject);

		GameConfig.launchGameLoader();
	}
}
