using UnityEngine;

/// <summary>
/// Handles the game-over screen's Continue and Cancel choices. Continue picks the newest save in
/// the active slot, hides the GUI and starts a two-second fade-out. The fade's completion callback,
/// onFadeOutComplete, loads that save, keeps the manager, the player and the main camera across the
/// scene change, and starts the game loader. Cancel returns to the game-over elements.
/// </summary>
public class GameOverPanel : SimpleEventHandler
{
	public bool showAllGames; // true = use full list of games
	
	protected string filenameToLoad;
	
	public SimpleText txtAction;
	
	public SimpleGUIElement[] elemGameSlots;
	
	public SimpleGUIContainer containerLoadGameDetails;
	public SimpleGUIElement[] elemLoadGameDetails;
	
	public override void onEvent (SimpleGUIElement elem)
	{
		if (elem.elemData1 == "Continue") {
			filenameToLoad = FileMgr.getNewestSaveGameFilename (GameConfig.activeSlotIndex);
			showAllGames = false;
			initGame ();
		} else if (elem.elemData1 == "Cancel") {
			filenameToLoad = null;
			showAllGames = false;
			SimpleGUI.instance.showOnlyElementsWithTag (MyGameMgr.TAG_GUI_GAME_OVER);
		}
	}
	
	protected void fillSlotDescriptions ()
	{
		for (int i = 0; i < elemGameSlots.Length; i++) {
			elemGameSlots [i].setLabelText (GameConfig.getSaveDesc (i));
		}
	}

	#region fading stuff
	
	public void initGame ()
	{
		SimpleGUI.instance.hideAllElements ();
		GuiFadeMgr.instance.fadeOut (0f, 2f, gameObject);
	}

	public void onFadeOutStart ()
	{
	
	}
	
	public void onFadeOutComplete ()
	{
		MyGameMgr.globalState = MyGameMgr.GlobalState.LOADING;
		SimpleGUI.instance.hideAllElements ();
		MyGameMgr.getInstance ().notifyChangeScene ();

		// The filename is taken and the field cleared before loading, so a later fade completion
		// passes null rather than the same file.
		string fileToLoad = filenameToLoad;
		filenameToLoad = null;
		GameConfig.loadGame (GameConfig.activeSlotIndex, fileToLoad);
		
		DontDestroyOnLoad (MyGameMgr.getInstance ().gameObject);
		DontDestroyOnLoad (GameActorPlayer.instance.gameObject);
		DontDestroyOnLoad (Camera.main.gameObject);
		GameConfig.launchGameLoader ();
	}
	#endregion
}
