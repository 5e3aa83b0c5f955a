using UnityEngine;

/// <summary>
/// Saving and loading games. A save asks every GameBehaviour (through GameMgr) to write its
/// DataTables, then writes all persistent tables to a new file in the slot,
/// Slot&lt;n&gt;/Save_&lt;ticks&gt;_&lt;tick&gt;_&lt;sceneId&gt; (see GameConfig.getSaveDesc), with a copy in
/// the slot's temp folder. Only the newest MAX_SAVE_FILES saves of a slot are kept.
/// </summary>
public class GameState {

	public static int MAX_SAVE_FILES = 10;

	public static float timeLastLoadGame = -9999f;

	public static void saveGame(int slotIndex) {
		LogMgr.log(MyGameMgr.LOG_DATA, "Save game in slot " + slotIndex);

		GameMgr.instance.notifySaveGame();

		FileWriteStream st = FileMgr.getSaveGameStream();
		GameDataMgr.dataMgr.saveData(st);
		st.close();

		string filename = FileMgr.getNewSaveFilename(slotIndex) + GameConfig.getSaveGameDescSuffix();
		FileMgr.saveMemoryStream(st.ms, filename);
		FileMgr.saveMemoryStreamToTemp(st.ms, FileMgr.getTempFileNameFromSlotFileName(slotIndex, filename));

		FileMgr.trimDirectoryFiles(slotIndex, MAX_SAVE_FILES);
		FileMgr.trimTempDirectoryFiles(slotIndex, MAX_SAVE_FILES);
	}

	/// <summary>
	/// Loads the slot's newest save.
	/// </summary>
	public static void loadGame(int slotIndex) {
		loadGame(slotIndex, FileMgr.getNewestSaveGameFilename(slotIndex));
	}

	/// <summary>
	/// Replaces all game data with the tables in the file, then lets every GameBehaviour read its
	/// own. A missing or unreadable file leaves the data as it is.
	/// </summary>
	public static void loadGame(int slotIndex, string filename) {
		LogMgr.log(MyGameMgr.LOG_DATA, "Load game in slot " + slotIndex + ": " + filename);

		FileReadStream st = null;
		if (filename != null) {
			st = FileMgr.getFileReadStream(filename);
		}
		if (st == null) {
			LogMgr.log(LogMgr.LogLevel.CRITICAL_ERROR, MyGameMgr.LOG_DATA, "No save game to load: " + filename);
			return;
		}

		GameDataMgr.dataMgr.clearAllData();
		GameDataMgr.dataMgr.loadData(st);
		st.close();

		timeLastLoadGame = Time.time;
		GameMgr.instance.notifyLoadGame();
	}
}
