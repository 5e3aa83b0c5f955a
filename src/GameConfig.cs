/*
 * Holds game-wide settings and the scene table, and starts, loads and describes save games. A
 * static constructor fills a name-keyed table of SceneInfo with ids, display names and riding and
 * fast-travel flags; lookups go by name through the table or by id through a scan. createNewGame
 * resets the player and places it at the intro start, or, with enableDebug, at a debug start with
 * seeded quests, items and reputation, then saves to the chosen slot. getSaveGameDescSuffix and
 * getSaveDesc write and read back tick count and scene id as underscore-separated segments of a
 * save filename.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Static description of one scene: numeric id, scene name, display description, and whether riding
/// and fast travel are allowed. Both flags default to false and are set after construction.
/// </summary>
public class SceneInfo {
    public int sceneId;
    public string sceneName;
    public string sceneDesc;
    public bool allowRiding;
    public bool allowFastTravel;

    public SceneInfo(int sceneId, string sceneName, string sceneDesc) {
        this.sceneId = sceneId;
        this.sceneName = sceneName;
        this.sceneDesc = sceneDesc;
    }
}


public class GameConfig {

    /// <summary>
    /// When true, createNewGame uses the DEBUG_ start values and seeds debug quests, items and
    /// reputation instead of starting in the intro scene.
    /// </summary>
    public static bool enableDebug = false;
    
	public static string INTRO_SCENE = "wasteland_intro2";
    public static Vector3 INTRO_START_POS = new Vector3(-69.0476f, 58.9775f, 28.6337f);
	public static float INTRO_START_FACING = 187.1132f;

	public static string DEBUG_GAME_START_SCENE = "aven_city_scaled";
    public static Vector3 DEBUG_GAME_START_POS = new Vector3(1.6055f, 310.5868f, -0.977f);
    public static float DEBUG_GAME_START_FACING = 88.5f;
    public static int DEBUG_GAME_START_LEVEL = 30;

    /// <summary>
    /// Save slot of the current session; set by createNewGame and loadGame and passed to GameState
    /// when saving or loading.
    /// </summary>
    public static int activeSlotIndex;

    /// <summary>
    /// setLinkTarget sets both fields; clearLinkTarget clears the flag and sets the name to an
    /// empty string rather than back to null.
    /// </summary>
    public static bool linkToTarget = false;
    public static string linkTargetName = null;

    /// <summary>
    /// Seed data read only by createNewGame when enableDebug is set; either array may be null, and
    /// that part of the seeding is then skipped.
    /// </summary>
    public static QuestDebug[] debugQuestData;
    public static string[] debugItems;
    public static int debugReputation = 350;

    /// <summary>
    /// Keyed by scene name; each SceneInfo also carries a distinct id, which lets getSaveDesc map
    /// ids read from filenames back to descriptions.
    /// </summary>
    protected static Dictionary<string, SceneInfo> dictSceneInfo;

    /// <summary>
    /// Dictionary.Add throws on a duplicate key, so each scene name can be added only once; the
    /// flags are set by indexing the entry just added.
    /// </summary>
    static GameConfig() {

        dictSceneInfo = new Dictionary<string, SceneInfo>();

        dictSceneInfo.Add("forest_level3", new SceneInfo(1, "forest_level3", "Eastern Forest"));
        dictSceneInfo["forest_level3"].allowRiding = true;
        dictSceneInfo["forest_level3"].allowFastTravel = true;

        dictSceneInfo.Add("aven_city_scaled", new SceneInfo(2, "aven_city_scaled", "South Aven"));
        dictSceneInfo["aven_city_scaled"].allowFastTravel = true;

        dictSceneInfo.Add("aven_city_north", new SceneInfo(3, "aven_city_north", "North Aven"));
        dictSceneInfo["aven_city_north"].allowFastTravel = true;

        dictSceneInfo.Add("meadow", new SceneInfo(4, "meadow", "Meadowlands"));
        dictSceneInfo["meadow"].allowRiding = true;
        dictSceneInfo["meadow"].allowFastTravel = true;

        dictSceneInfo.Add("snow_level", new SceneInfo(5, "snow_level", "White Iron Peaks"));
        dictSceneInfo["snow_level"].allowRiding = true;
        dictSceneInfo["snow_level"].allowFastTravel = true;

        dictSceneInfo.Add("cliff", new SceneInfo(6, "cliff", "Grim Pass"));
        dictSceneInfo["cliff"].allowFastTravel = true;

        dictSceneInfo.Add("wasteland", new SceneInfo(7, "wasteland", "Wastelands"));
        dictSceneInfo["wasteland"].allowRiding = true;
        dictSceneInfo["wasteland"].allowFastTravel = true;

        dictSceneInfo.Add("tropical", new SceneInfo(8, "tropical", "Tanglewood Marsh"));
        dictSceneInfo["tropical"].allowRiding = true;
        dictSceneInfo["tropical"].allowFastTravel = true;

        dictSceneInfo.Add("coastline", new SceneInfo(9, "coastline", "The Crags"));
        dictSceneInfo["coastline"].allowRiding = true;
        dictSceneInfo["coastline"].allowFastTravel = true;

        dictSceneInfo.Add("Cave_troll_thomas", new SceneInfo(10, "Cave_troll_thomas", "Troll Caves"));
        dictSceneInfo.Add("mine", new SceneInfo(11, "mine", "Mines"));

        dictSceneInfo.Add("rocky_hills", new SceneInfo(12, "rocky_hills", "Avenshire Hills"));
        dictSceneInfo["rocky_hills"].allowRiding = true;
        dictSceneInfo["rocky_hills"].allowFastTravel = true;

        dictSceneInfo.Add("ice_cave", new SceneInfo(13, "ice_cave", "Ice Giant Caves"));

        dictSceneInfo.Add("tropical_temple", new SceneInfo(14, "tropical_temple", "Citadel"));

        dictSceneInfo.Add("southern_castle", new SceneInfo(15, "southern_castle", "The Terraces"));
        dictSceneInfo["southern_castle"].allowRiding = true;
        dictSceneInfo["southern_castle"].allowFastTravel = true;

        dictSceneInfo.Add("wasteland_caves", new SceneInfo(16, "wasteland_caves", "Tunnels"));
        dictSceneInfo.Add("shadowlands", new SceneInfo(17, "shadowlands", "Shadowlands"));
        dictSceneInfo.Add("trollCave02", new SceneInfo(18, "trollCave02", "Aven Underground"));
        dictSceneInfo.Add("homeSmall", new SceneInfo(19, "homeSmall", "Small Home"));
        dictSceneInfo.Add("wasteland_intro2", new SceneInfo(20, "wasteland_intro2", "Heronmar"));

        dictSceneInfo.Add("ZoneTest2", new SceneInfo(99, "ZoneTest2", "ZoneTest2"));
        dictSceneInfo["ZoneTest2"].allowRiding = true;
        dictSceneInfo["ZoneTest2"].allowFastTravel = true;
    }

	/// <summary>
	/// Order matters: data and player state are cleared and the player re-initialised before the
	/// start location and any debug state are applied, and the save comes last so it captures all
	/// of them.
	/// </summary>
	public static void createNewGame(int slotIndex) {

        activeSlotIndex = slotIndex;

        LogMgr.log(MyGameMgr.LOG_SYSTEM, "Creating new game");

        GameDataMgr.dataMgr.clearAllData();
        GameActorPlayer.instance.clearGameState();
        GameActorPlayer.instance.initForNewGame();

        if (GameConfig.enableDebug) {
            GameActorPlayer.instance.setWorldLocation(DEBUG_GAME_START_SCENE, DEBUG_GAME_START_POS, DEBUG_GAME_START_FACING);

            // For each debug quest: add it, fetch its instance, add every listed active step, then
            // mark it complete if flagged.
            if (debugQuestData != null) {
                for (int i = 0; i < debugQuestData.Length; i++) {
                    GameActorPlayer.instance.questMgr.addQuest(debugQuestData[i].questId);
                    QuestInstance instance = GameActorPlayer.instance.questMgr.getQuestInstance(debugQuestData[i].questId);

                    for (int j = 0; j < debugQuestData[i].activeSteps.Length; j++) {
                        instance.addActiveStep(debugQuestData[i].activeSteps[j]);

                    }

                    if (debugQuestData[i].isCompleted) {
                        GameActorPlayer.instance.questMgr.setComplete(debugQuestData[i].questId);
                    }
                }
            }
            if (debugItems != null) {
                for (int i = 0; i < debugItems.Length; i++) {
                    // Unknown item ids are logged and skipped; seeding carries on with the next
                    // item.
                    ItemDef itemDef = ItemDefMgr.getItemDef(debugItems[i]);

                    if (itemDef != null) {
                        GameActorPlayer.instance.inventory.addItemInstance(itemDef);
                    }
                    else {
                        Debug.Log("Debug item def not found: " + debugItems[i]);
                    }
                }
            }

            GameActorPlayer.instance.setReputation(debugReputation);
        }
        else {
            GameActorPlayer.instance.setWorldLocation(GameConfig.INTRO_SCENE, GameConfig.INTRO_START_POS, GameConfig.INTRO_START_FACING);
        }

        GameState.saveGame(GameConfig.activeSlotIndex);
	}

    /// <summary>
    /// Clears the player's state before loading. A null filename loads by slot alone; otherwise the
    /// named file in that slot is loaded.
    /// </summary>
    public static void loadGame(int slotIndex, string filename) {

        activeSlotIndex = slotIndex;
        GameActorPlayer.instance.clearGameState();
        if (filename == null) {
            GameState.loadGame(activeSlotIndex);
        }
        else {
            GameState.loadGame(activeSlotIndex, filename);
        }
    }

    public static void setLinkTarget(string targetObjectName) {

        linkToTarget = true;
        linkTargetName = targetObjectName;
    }

    public static void clearLinkTarget() {
        linkToTarget = false;
        linkTargetName = string.Empty;
    }

    public static void launchGameLoader() {
        Application.LoadLevel("GameLoader");
    }

    /// <summary>
    /// Returns null for a name not in the table.
    /// </summary>
    public static SceneInfo getSceneInfo(string sceneName) {
        
        SceneInfo info = null;
        if (dictSceneInfo.TryGetValue(sceneName, out info)) {
            return info;
        }

        return null;
    }

    /// <summary>
    /// Linear scan over the table's values; returns the first scene whose id matches, or null, e.g.
    /// for 999.
    /// </summary>
    public static SceneInfo getSceneInfo(int sceneId) {

        foreach (SceneInfo info in dictSceneInfo.Values) {
            if (info.sceneId == sceneId) {
                return info;
            }
        }

        return null;
    }

    /// <summary>
    /// Builds "_&lt;tick&gt;_&lt;sceneId&gt;", e.g. tick 5400 in aven_city_scaled gives "_5400_2".
    /// </summary>
    public static string getSaveGameDescSuffix() {
        
        System.Text.StringBuilder sb = new System.Text.StringBuilder();

        sb.Append("_" + GameActorPlayer.instance.getTickCount());

        string origSceneName = GameActorPlayer.instance.currentScene;
        // Null or empty scene names become "Unknown", which is not in the table, so they get id
        // 999; this also keeps TryGetValue from being passed null, which would throw.
        if (origSceneName == null || origSceneName == string.Empty) {
            origSceneName = "Unknown";
        }
        SceneInfo sceneInfo = GameConfig.getSceneInfo(origSceneName);
        if (sceneInfo == null) {
            sb.Append("_999");  // Unknown
        }
        else {
            sb.Append("_" + sceneInfo.sceneId);
        }

        return sb.ToString();
    }

    /// <summary>
    /// Describes the newest save in the slot; a null name from FileMgr yields "Empty".
    /// </summary>
    public static string getSaveDesc(int slotIndex) {

        return GameConfig.getSaveDesc(FileMgr.getNewestSaveGameFilename(slotIndex));
    }

    public static string getSaveDesc(string filename) {

        if (filename == null) {
            return "Empty";
        }

        string result = string.Empty;

        // Expects at least four underscore-separated segments, the third holding the tick count
        // and the fourth the scene id. Fewer segments give "Unknown", and a non-numeric segment
        // makes int.Parse throw FormatException.
        string[] parts = filename.Split('_');

        if (parts.Length < 4) {
            return "Unknown";
        }

        int sceneId = int.Parse(parts[3]);

        string strTick = parts[2];
        int tick = int.Parse(strTick);
        // Ticks are divided by 30 and truncated: segments "5400" and "2" give "180 minutes"
        // followed by "South Aven" on a second line; id 999 is not in the table, so that line
        // reads "Unknown".
        int tickMinutes = (int)(tick / 30f);

        if (GameConfig.getSceneInfo(sceneId) != null) {
            
            return result + tickMinutes + " minutes\n" + GameConfig.getSceneInfo(sceneId).sceneDesc;
        }
        else {
            return result + tickMinutes + " minutes\nUnknown";
        }
    }


}
