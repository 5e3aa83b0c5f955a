/*
 * MyGameMgr is a scene singleton, found lazily by getInstance, that holds game-wide static
 * settings: layer indices and the masks built from them, PlayerPrefs option keys, difficulty and
 * view factor. It also drives the run-time flows that cross systems. Awake builds the masks, finds
 * the cameras and GUI helpers, then calls applyOptions. The GameMgr hook overrides handle
 * per-frame message expiry, NPC activation by distance, NPC roster saving and the pause camera
 * swap, with pushCameraMode and popCameraMode bracketing the Inventory camera. Travel stores a
 * target, fades out, then saves and loads the loader scene in onFadeOutComplete. The class also
 * holds XP and damage formulas and helpers to spawn and drop world items with physics.
 */
using UnityEngine;
using System.Collections;

public class MyGameMgr : GameMgr {

	/// <summary>
	/// Only PLAY enables the saves in OnApplicationQuit and OnApplicationPause; returnToMainMenu
	/// and onFadeOutComplete set LOADING before changing scene.
	/// </summary>
	public enum GlobalState {
		MAIN_MENU = 0,
		LOADING = 1,
		PLAY = 2
	}

	/// <summary>
	/// Awake forces SIMPLE in the editor; on devices it stays at the NONE default below unless set
	/// elsewhere.
	/// </summary>
	public enum ShadowMode {
		NONE = 0,
		SIMPLE = 1,
		ADVANCED = 2
	}

	/// <summary>
	/// DataTable that onGameSave fills with the NPC roster, restoreNpcs reads back and
	/// onSceneChange empties by zeroing the count.
	/// </summary>
	protected static string GAME_MGR_TABLE = "GameMgrDataTable";
	
	/// <summary>
	/// These defaults only hold until applyOptions overwrites them from PlayerPrefs.
	/// </summary>
	public static bool optionAutoAim = false;
	public static bool optionAutoRun = false;
	public static bool optionInvertY = false;
	/// <summary>
	/// PlayerPrefs keys read by applyOptions; the defaults are given at each read there.
	/// </summary>
	public static string OPTION_SENSITIVITY = "Sensitivity";
	public static string OPTION_VIEW_DISTANCE = "ViewDistance";
	public static string OPTION_MUSIC_VOLUME = "MusicVolume";
	public static string OPTION_ATTACK_STYLE = "AttackStyle";
	public static string OPTION_AUTO_AIM = "AutoAim";
	public static string OPTION_AUTO_RUN = "AutoRun";
	public static string OPTION_DIFFICULTY = "Difficulty";
	public static string OPTION_INVERT_Y = "InvertY";
	
	/// <summary>
	/// Relative on-screen button positions; applyGuiOptions falls back to each button's current
	/// relPos and writes the value back.
	/// </summary>
	public static string OPTION_BTN_ATTACK_X = "BtnAttackX";
	public static string OPTION_BTN_ATTACK_Y = "BtnAttackY";
	public static string OPTION_BTN_JUMP_X = "BtnJumpX";
	public static string OPTION_BTN_JUMP_Y = "BtnJumpY";
	public static string OPTION_BTN_MAGIC_X = "BtnMagicX";
	public static string OPTION_BTN_MAGIC_Y = "BtnMagicY";
	public static string OPTION_BTN_ACTIVATE_X = "BtnActivateX";
	public static string OPTION_BTN_ACTIVATE_Y = "BtnActivateY";
	
	/// <summary>
	/// Slider from 0 to 1 (PlayerPrefs default 0.34); calcWeaponDamage multiplies damage taken by
	/// the player by 0.5 + 1.5 * difficulty.
	/// </summary>
	public static float difficulty = 0f;
	
	/// <summary>
	/// Set by applyOptions to 0.75 + 0.5 * view-distance pref, so a pref of 0.7 gives 1.1 and a
	/// pref of 0 gives 0.75.
	/// </summary>
	public static float VIEW_FACTOR = 1.0f;

	/// <summary>
	/// Holds ATTACK_STYLE_BUTTON or ATTACK_STYLE_SWIPE, and these values index ATTACK_STYLE_DESC.
	/// </summary>
	public static int ATTACK_STYLE;
	public static int ATTACK_STYLE_BUTTON = 0; 
	public static int ATTACK_STYLE_SWIPE = 1; 
	public static string[] ATTACK_STYLE_DESC = { "Virtual Button", "Tap To Attack" };
	
	/// <summary>
	/// Category strings passed as the first argument to LogMgr.log.
	/// </summary>
	public static string LOG_GAME = "Game";
	public static string LOG_DATA = "Data";
	public static string LOG_COMBAT = "Combat";
	public static string LOG_SYSTEM = "System";
	public static ShadowMode shadowMode = ShadowMode.NONE;

	public static bool isTegra;

    private static MyGameMgr myInstance = null;
	
	public static IconConfigMgr gameIconMgr;
	
	/// <summary>
	/// The scene search runs only while the cached reference compares equal to null. Because of
	/// Unity's overloaded null check, this also happens again after the cached object is destroyed.
	/// Returns null if no MyGameMgr is loaded.
	/// </summary>
	public static MyGameMgr getInstance()
    {
        if (myInstance == null)
        {
            myInstance = (MyGameMgr)FindObjectOfType(typeof(MyGameMgr));
        }

        return myInstance;
    }

	//called from main menu
	public static string getStartGameSceneName() {
		
		//check for controller first
		if(InputHandler.enableControllers && (Input.GetJoystickNames().Length > 0 || InputHandler.detectMogaController())) {
			// Controllers win over every device check when enabled and either a joystick name is
			// reported or a Moga controller is detected.
			return "StartGame_controller";
		}
		
		// Low-end device generation is checked before platform, so it gets the reduced scene even
		// on desktop.
		if(DEVICE_GEN == DEVICE_GEN1) {
			return "StartGame_low";
		}
		// Windows, OS X and Linux players share one scene; every other platform falls through to
		// the plain scene.
		if (Application.platform == RuntimePlatform.WindowsPlayer) {
			return "StartGame_desktop";
		}
		if (Application.platform == RuntimePlatform.OSXPlayer) {
			return "StartGame_desktop";
		}
		if (Application.platform == RuntimePlatform.LinuxPlayer) {
			return "StartGame_desktop";
		}
		
		return "StartGame";
	}

	public static GlobalState globalState = GlobalState.MAIN_MENU;
	
	//horrible hack for beta limit
	public static float DEFAULT_NPC_RANGE = 60;
	/// <summary>
	/// Static initializers run in textual order, so this starts at 60; Awake raises both values to
	/// 1000 in the editor. updateNearbyNpcs deactivates NPCs beyond this distance.
	/// </summary>
	public static float maxNpcRange = DEFAULT_NPC_RANGE;
	
	/// <summary>
	/// Text set by showMessage; onFrame hides it once real time passes timeHideMessage.
	/// </summary>
	public SimpleText txtGameMessage = null;
	protected float timeHideMessage = 0;
	/// <summary>
	/// Bar driven by doLoad; it must be assigned in the inspector because Awake deactivates it
	/// unconditionally.
	/// </summary>
	public ProgressBarGuiTexture progress = null;
	public Material shadowBlobMaterial;
	
	/// <summary>
	/// Mode restored by popCameraMode; pushCameraMode only ever stores Third or First here.
	/// </summary>
	protected CameraMgr.Mode savedCamMode = CameraMgr.Mode.Third;

	/// <summary>
	/// Tag names kept as shared string constants.
	/// </summary>
	public static string TAG_GUI_GAME = "GuiGame";
	public static string TAG_GUI_UNTAGGED = "Untagged";
	public static string TAG_GUI_MAIN_MENU = "GuiMainMenu";
	public static string TAG_GUI_MAIN_MENU_SIMPLE = "GuiMainMenuSimple";
	public static string TAG_GUI_GAME_OVER = "GuiGameOver";
	public static string TAG_GUI_DIALOG_NPC = "GuiDialogNpc";
	public static string TAG_GUI_DIALOG_OPTIONS = "GuiDialogOptions";
	public static string TAG_GUI_TRADE = "GuiTrade";
	public static string TAG_GUI_LOOT = "GuiLoot";
	public static string TAG_GUI_TRAINING = "GuiTraining";
	public static string TAG_GUI_LOCKPICK = "GuiLockpick";
	public static string TAG_WAKE_ON_FORCE = "WakeOnForce";
	public static string TAG_GUI_TRADE_SPECIAL = "GuiTradeSpecial";
	public static string TAG_GUI_REWARD = "GuiReward";
	
	/// <summary>
	/// Unity layer indices (0 to 31); Awake turns them into bit masks with 1 &lt;&lt; layer.
	/// </summary>
	public static int LAYER_DEFAULT = 0;
	public static int LAYER_PLAYER = 8;
	public static int LAYER_ENEMY = 9;
	public static int LAYER_FRIENDLY = 10;
	public static int LAYER_DEAD = 11;
	public static int LAYER_PLAYER_MODEL = 12;
	public static int LAYER_NPC_MODEL = 13;
	public static int LAYER_WORLD = 14;
	public static int LAYER_WORLD_OBJECT = 15;
	public static int LAYER_WORLD_DETAIL_OBJECT = 16;
	public static int LAYER_WORLD_PHYSICS = 17;
	public static int LAYER_HIDDEN = 19;
	public static int LAYER_CLIMBABLE = 20;
	public static int LAYER_ACTIVATABLE = 21;
	public static int LAYER_PROJECTILE = 22;
	public static int LAYER_SIMPLE_SHADOW = 23;
	public static int LAYER_GUI0 = 24;
	public static int LAYER_WORLD_OVERLAY = 28;
	public static int LAYER_GUI_TEXTURE = 29;
	public static int LAYER_POST_GUI = 30;
	
	/// <summary>
	/// All masks stay 0 until Awake fills them, so raycasts using them before then hit nothing.
	/// </summary>
	public static int layerMaskWorldWithDefault;
	public static int layerMaskWorld;
	public static int layerMaskWorldAndActivatable;
	public static int layerMaskWorldPhysics;
	public static int layerMaskNpc;
	
	/// <summary>
	/// Covers default, world, world object, enemy, friendly, activatable and climbable layers.
	/// </summary>
	public static int layerMaskCancelAutoMove;
	
	public static int SHADER_LOD_HIGH = 250;
	public static int SHADER_LOD_LOW = 100;

	public AudioClip clipBlock;
	public AudioClip clipParry;
	
	public AudioClip clipSheatheMelee;
	public AudioClip clipUnsheatheMelee;
	
	public AudioClip clipTake;

	public Material matEnhancement;

	public Light[] specialLights;
	
	/// <summary>
	/// GuiFader taken from the "BackgroundFade" object in Awake and exposed through getGuiFader.
	/// </summary>
	protected GuiFader fader = null;
	protected GameObject objFader;

 	/// <summary>
 	/// Scratch value overwritten for each NPC in updateNearbyNpcs.
 	/// </summary>
 	protected float distNpc;
	
	protected GameObject objMainCam;
	protected GameObject objCaptureCam;
	protected GameObject objPostGuiCam;
	/// <summary>
	/// Anchor transforms whose position and rotation the post-GUI camera copies in
	/// configPostGuiCamPlayer and configPostGuiCamWorldMap.
	/// </summary>
	protected Transform tPostGuiCamPlayer;
	protected Transform tPostGuiCamWorldMap;
	
	/// <summary>
	/// Set by travelToLocation and read by onFadeOutComplete, so a travel must start before the
	/// fade completes.
	/// </summary>
	protected LocationDef defTravelTarget;
	
	/// <summary>
	/// Any mode other than Third or First, such as Ride or Inventory, is stored as Third. Calling
	/// this again while the Inventory camera is active therefore cannot make popCameraMode restore
	/// Inventory.
	/// </summary>
	public void pushCameraMode() {
		savedCamMode = CameraMgr.instance.cameraModeId;
		if(savedCamMode != CameraMgr.Mode.Third && savedCamMode != CameraMgr.Mode.First) {
			savedCamMode = CameraMgr.Mode.Third;
		}
	}
	
	/// <summary>
	/// Riding overrides the saved mode, so a player who mounted while paused returns to the Ride
	/// camera.
	/// </summary>
	public void popCameraMode() {
		if(GameActorPlayer.instance.isRiding) {
			CameraMgr.instance.cameraModeId = CameraMgr.Mode.Ride;
		} else {
			CameraMgr.instance.cameraModeId = savedCamMode;
		}
	}
	
	/// <summary>
	/// Only valid after Awake has found "CameraPostGui".
	/// </summary>
	public Camera getPostGuiCam() {
		return objPostGuiCam.camera;
	}
	
	void Awake() {
		print("MyGameMgr Awake()");

		// In the editor, a range of 1000 keeps effectively every NPC active.
		if(Application.isEditor) {
			maxNpcRange = 1000f;
			DEFAULT_NPC_RANGE = 1000f;
		}
		
		detectDeviceGen();
		if(Application.isEditor) {
			shadowMode = ShadowMode.SIMPLE;
		}
		
		// applyGuiOptions does nothing until this callback sets guiInitialized, so button
		// positions are applied once the GUI reports it is ready.
		SimpleGUI.setGuiInitCallback(new onGuiInitialized(onGuiInitialized));
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		initSocial();
		
		// Layers 0, 14 and 15 give 1 + 16384 + 32768 = 49153. The & 31 matches C#'s own masking of
		// int shift counts, so each term is just that layer's bit.
		layerMaskWorldWithDefault = 1<<LAYER_DEFAULT;
		layerMaskWorldWithDefault |= 1<<(LAYER_WORLD & 31);
		layerMaskWorldWithDefault |= 1<<(LAYER_WORLD_OBJECT & 31);
		
		// World plus world objects (49152); getWorldHeight and the drop probe in doDropWorld
		// raycast against this.
		layerMaskWorld = 1<<LAYER_WORLD;
		layerMaskWorld |= 1<<(LAYER_WORLD_OBJECT & 31);
		
		// Adds bit 21, the activatable layer, to the world mask.
		layerMaskWorldAndActivatable = layerMaskWorld;
		layerMaskWorldAndActivatable |= 1<<(LAYER_ACTIVATABLE & 31);
		
		// Enemy (bit 9) and friendly (bit 10) layers.
		layerMaskNpc = 1<<LAYER_ENEMY;
		layerMaskNpc |= 1<<(LAYER_FRIENDLY & 31);
		
		layerMaskWorldPhysics =  1<<LAYER_WORLD_PHYSICS;
		
		// Rays against this mask see terrain, NPCs and interactive or climbable objects.
		layerMaskCancelAutoMove = 1<<LAYER_DEFAULT; //raycast default;
		layerMaskCancelAutoMove |= 1<<(LAYER_WORLD & 31);
		layerMaskCancelAutoMove |= 1<<(LAYER_WORLD_OBJECT & 31);
		layerMaskCancelAutoMove |= 1<<(LAYER_ENEMY & 31);
		layerMaskCancelAutoMove |= 1<<(LAYER_FRIENDLY & 31);
		layerMaskCancelAutoMove |= 1<<(LAYER_ACTIVATABLE & 31);
		layerMaskCancelAutoMove |= 1<<(LAYER_CLIMBABLE & 31);
		

		initAwake();

		// Camera.main must exist at Awake; OnDestroy destroys this camera object together with the
		// manager.
		objMainCam = Camera.main.gameObject;
		// GameObject.Find only returns active objects, so both cameras must be active in the scene
		// at Awake. They are switched off here once, with the camera component left enabled, for
		// capturePausedView to reactivate.
		objCaptureCam = GameObject.Find("CameraCapture");
		objCaptureCam.camera.enabled = true;
		objCaptureCam.SetActive(false);


		objPostGuiCam = GameObject.Find("CameraPostGui");
		objPostGuiCam.camera.enabled = true;
		objPostGuiCam.SetActive(false);
		// Both anchors start hidden; the configPostGuiCam methods choose which one is shown.
		tPostGuiCamPlayer = GameObject.Find("tPostGuiCamPlayer").transform;
		tPostGuiCamPlayer.gameObject.SetActive(false);
		tPostGuiCamWorldMap = GameObject.Find("tPostGuiCamWorldMap").transform;
		tPostGuiCamWorldMap.gameObject.SetActive(false);

		// GetComponent is called on the Find result, so a missing "GameIconMgr" or
		// "BackgroundFade" object throws here.
		GameObject objGameIconMgr = GameObject.Find("GameIconMgr");
		gameIconMgr = objGameIconMgr.GetComponent<IconConfigMgr>();
		
		GameObject objFader = GameObject.Find("BackgroundFade");
		fader = objFader.GetComponent<GuiFader>();
		
		progress.gameObject.SetActive(false);

		
		// Runs last because it needs the SwipeLook object and GameActorPlayer.instance.
		applyOptions();

	}
	
	void OnDestroy() {
		if(objMainCam != null) {
			Destroy(objMainCam);
		}
	}

	void OnApplicationQuit() {
		
		//save game when app closes; EXCEPT if a cut scene is running
		//the game would save as the cut scene part would be completed when in fact opening the game
		//(once cut scenes are moved out of the loading area, this will no longer be a problem)

		if(CutScene.cutSceneIsRunning) {
			return;
		}
		
		// Saving on quit only happens in the editor while playing; on devices the save happens in
		// OnApplicationPause instead.
		if(Application.isEditor && globalState == GlobalState.PLAY) {
			GameState.saveGame(GameConfig.activeSlotIndex);
		}


	}

	
	void OnApplicationPause(bool pauseState) {
		
		if(CutScene.cutSceneIsRunning) {
			return;
		}
		
		// Saves only on a device, only when the app is going into pause (pauseState true), and
		// only during PLAY.
		if(!Application.isEditor && pauseState && globalState == GlobalState.PLAY) {
			
			GameState.saveGame(GameConfig.activeSlotIndex);
			
			//symulate pressing inventory button. Why? That way when the game resumes, 
			//the inventory will come up and player will have the chance to select Continue 
			//which will enable the touch controls again
			if(!GameActorPlayer.instance.isDead() && !GameMgr.isPaused) {
				// Skipped if the player is dead, the game is already paused, or no "BtnInventory"
				// object is found.
				GameObject objBtnInventory = GameObject.Find("BtnInventory");
				if(objBtnInventory != null) {
					SimplePushButton btn = objBtnInventory.GetComponent<SimplePushButton>();
					btn.simulatePress();
				}
			}
		}


	}

	/// <summary>
	/// Uses a two-second display time.
	/// </summary>
	public void showMessage(string s) {
		showMessage(s, 2f);
	}
	
	/// <summary>
	/// The expiry uses real time since startup, so messages still disappear while timeScale is 0 in
	/// doLoad or 0.2 in bullet time.
	/// </summary>
	public void showMessage(string s, float duration) {
		txtGameMessage.setText(s);
		txtGameMessage.show(true);
		timeHideMessage = Time.realtimeSinceStartup + duration;
	}
	
	/// <summary>
	/// The bit is tested first, so the XOR only ever clears it. For example, mask 0b1010 with layer
	/// 1 becomes 0b1000, and a mask without that bit is left unchanged.
	/// </summary>
	public static void cullLayer(Camera cam, int layer) {
		if((cam.cullingMask & 1<<layer) != 0) {
			cam.cullingMask ^= 1<<layer;
		}
	}
	
	public override void onFrame() {

		// Clears and hides the message only once, because isEnabled turns false after hide.
		if(txtGameMessage.isEnabled && Time.realtimeSinceStartup > timeHideMessage) {
			txtGameMessage.setText(string.Empty);
			txtGameMessage.hide(true);
		}
		
	}
	
	public override void onGameTick() {
		// Skipped during cut scenes unless a caller forces it through updateNearbyNpcs(true).
		updateNearbyNpcs(false);
	}
	
	/// <summary>
	/// The limit is inclusive: with a range of 60, an NPC exactly 60 away stays active and one at
	/// 60.1 is deactivated. The active checks avoid redundant recursive activation calls.
	/// </summary>
	public void updateNearbyNpcs(bool forceUpdate) {
		if(!CutScene.cutSceneIsRunning || forceUpdate) {
			foreach(GameActorNpc npc in GameActorNpc.listAllNpc) {
				distNpc = Vector3.Distance(GameActorPlayer.instance.myTransform.position, npc.myTransform.position);
				if(distNpc <= maxNpcRange) {
					if(!npc.gameObject.active) {
						npc.gameObject.SetActiveRecursively(true);
					}
				} else {
					if(npc.gameObject.active) {
						npc.gameObject.SetActiveRecursively(false);
					}
				}
			}
		}

	}
	
	protected static string PROP_NPC_COUNT = "NpcCount";
	/// <summary>
	/// Builds keys like "Npc.2.id" or "Npc.2.prefab" for index 2.
	/// </summary>
	protected string getNpcBaseDataId(int index, string suffix) {
		return "Npc."+index+"."+suffix;
	}

	/// <summary>
	/// Writes the count and then an id and prefab per NPC, in list order as indices 0 to count-1,
	/// which is the range restoreNpcs reads. Entries left from an earlier, larger roster stay in
	/// the table but fall outside the count.
	/// </summary>
	public override void onGameSave() {
		DataTable dataTable = GameDataMgr.dataMgr.getDataTable(GAME_MGR_TABLE, true);

		int i = 0;
		int count = GameActorNpc.listAllNpc.Count;
		dataTable.setInt(PROP_NPC_COUNT, count);

		foreach(GameActorNpc npc in GameActorNpc.listAllNpc) {
			dataTable.setString(getNpcBaseDataId(i, "id"), npc.ID);
			dataTable.setString(getNpcBaseDataId(i, "prefab"), npc.getSavedPrefabName());
			i++;
		}
		
	}
	
	/// <summary>
	/// Left empty; the saved roster is applied on demand through restoreNpcs.
	/// </summary>
	public override void onGameLoad() {
	}
	
	/// <summary>
	/// Zeroing the count means restoreNpcs spawns nothing after a scene change until onGameSave
	/// writes a new roster.
	/// </summary>
	public override void onSceneChange() {
		ObjectPoolMgr.instance.returnAllPending();
		
		DataTable dataTable = GameDataMgr.dataMgr.getDataTable(GAME_MGR_TABLE, true);
		dataTable.setInt(PROP_NPC_COUNT, 0);
	}
	
	/// <summary>
	/// Spawns a saved NPC only when no persistent object with that id already exists, so NPCs
	/// placed in the loaded scene are not duplicated. Each spawned instance is named after its
	/// prefab and takes the saved id.
	/// </summary>
	public void restoreNpcs() {
		
		DataTable dataTable = GameDataMgr.dataMgr.getDataTable(GAME_MGR_TABLE, true);
		int count = dataTable.getInt(PROP_NPC_COUNT, 0);
		for(int i = 0; i < count; i++) {
			string id = dataTable.getString(getNpcBaseDataId(i, "id"), null);
			string prefabName = dataTable.getString(getNpcBaseDataId(i, "prefab"), null);
			if(GameMgr.findPersistentById(id) == null) {
				GameObject prefabNpc = (GameObject)Instantiate(Resources.Load(GameActorNpc.RESOURCE_BASE + prefabName));	
				prefabNpc.name = prefabName;
				prefabNpc.GetComponent<GameActorNpc>().ID = id;
			}
		}
	}
	
	/// <summary>
	/// Below level 3 the value is a flat 50. From level 3 it is 100 / (4 + level / 5), so level 3
	/// gives about 21.7, level 5 gives 20 and level 10 gives about 16.7.
	/// </summary>
	public static float getBaseKillXpValue(int playerLevel) {
		if(playerLevel < 3) {
			return 50f;
		}
		float scale = 4 + playerLevel / 5f;
		return 100 / scale;
	}

	//playerLevel could be passed in from external to MyGameMgr
	public static float calcXpNpcKill(int playerLevel, int npcLevel, float baseXpValue) {
		float xp = baseXpValue;
		float factor = 0;
		if(npcLevel > playerLevel) {
			factor = 1 + (npcLevel-playerLevel) * 0.3f;
			if(factor > 2) {
				factor = 2;
			}
		} else {
			//dividing allows players to grind back of status but dividing too severe kills exp gain
			factor = 1 / (1f + (playerLevel-npcLevel));
			if(factor < 0.1f) {
				factor = 0.1f;
			}

		}
		return factor * xp;
	}

	/// <summary>
	/// Five skill points per actor level, so level 4 caps at 20.
	/// </summary>
	public static int getMaxSkillLevel(int actorLevel) {
		return actorLevel * 5;
	}
	
	/// <summary>
	/// Float division, so an actor level of 0 yields infinity or NaN instead of throwing.
	/// </summary>
	public static float getSkillRatio(GameActor actor, Attribute.AttributeId attId) {
		return actor.attMgr.getAttributeValue(attId) / (float)getMaxSkillLevel(actor.level);
	}
	
	/// <summary>
	/// Computes 1 + 0.2 * value with a minimum of 1; a value of 10 gives 3, and negative values
	/// clamp to 1.
	/// </summary>
	public static float getSkillPower(GameActor actor, Attribute.AttributeId attId) {
		return Mathf.Max(1+actor.attMgr.getAttributeValue(attId) * 0.2f, 1f);
	}
	
	public static float getCoreAttributePower(GameActor actor, Attribute.AttributeId attId) {
		
		return actor.attMgr.getAttributeValue(attId) * 2f;
	}

	/// <summary>
	/// Order of steps: weapon roll, times the bonus-attribute factor, plus weapon skill, plus twice
	/// the core attribute, times the stealth factor when sneaking, then the difficulty scale if the
	/// player is hit, minus (DEFEND times the DEFEND_BONUS factor plus armor), floored at 1 and
	/// truncated. Example: roll 10, factor 1.1 gives 11, skill 5 gives 16, core 3 adds 6 for 22,
	/// difficulty 0.34 gives 22.22, defense 4 plus armor 6 leaves 12.22, returned as 12.
	/// </summary>
	public int calcWeaponDamage(GameActor actorHit, ActorWeapon weapon) {
		
		LogMgr.log(LOG_COMBAT, "calcWeaponDamage: " + weapon.actor.name + "(" + weapon.actor.level + ")" + " hit " + actorHit.name + "(" + actorHit.level + ")" + " with: " + weapon.getItemDefWeapon().name);
		
		float baseDamage = weapon.calcDamage();

		LogMgr.log(LOG_COMBAT, "baseDamage from weapon: " + baseDamage + " weaponPower: " + weapon.getItemDefWeapon().power + " vari: " + weapon.getItemDefWeapon().variance);

		//apply the bonus attribute as a percent factor to the base damage
		Attribute.AttributeId attIdBonusAtt = weapon.getBonusAttributeId();
		baseDamage = baseDamage * weapon.actor.attMgr.getAttributeValueAsPercentFactor(attIdBonusAtt);
		
		LogMgr.log(LOG_COMBAT, "***baseDamage after modifier bonus or penalty: " + baseDamage);

		//add the weapon skill value to the base damage
		baseDamage = baseDamage + weapon.actor.attMgr.getAttributeValue(weapon.getItemDefWeapon().attId);

		LogMgr.log(LOG_COMBAT, "baseDamage after skill added: " + baseDamage + " skill was: " + weapon.actor.attMgr.getAttributeValue(weapon.getItemDefWeapon().attId));
		
		//all weapon skills benefit from their related core attribute...
		Attribute.AttributeId coreAttributeId = weapon.getCoreAttributeId();
		float attStrengthValue = getCoreAttributePower(weapon.actor, coreAttributeId);
		baseDamage += attStrengthValue;

		LogMgr.log(LOG_COMBAT, "baseDamage after core att: " + baseDamage + " core Att power was: " + getCoreAttributePower(weapon.actor, coreAttributeId));

		//stealth attack
		if(weapon.actor.isSneaking) {
			baseDamage = baseDamage * weapon.actor.attMgr.getAttributeValueAsPercentFactor(Attribute.AttributeId.STEALTH_ATTACK);
		}
		
		//report sneak attack to the player
		if(weapon.actor.isPlayer()) {
			if(weapon.actor.isSneaking) {
				int damagePercent = 100 + weapon.actor.attMgr.getAttributeValueInt(Attribute.AttributeId.STEALTH_ATTACK);
				GameEventLog.instance.onGameEvent("Sneak attack!\n(Damage +"+damagePercent+"%)");
			}
		}

		//if player is hit, scale damage by difficulty
		if(actorHit.isPlayer()) {
			//difficulty is slider from 0 to 1
			baseDamage *= (0.5f + difficulty * 1.5f);
			
			LogMgr.log(LOG_COMBAT, "***baseDamage after Difficulty bonus or penalty: " + baseDamage);
		}
		
		float targetDefense = actorHit.attMgr.getAttributeValue(Attribute.AttributeId.DEFEND);
		LogMgr.log(LOG_COMBAT, "***targetDefense: " + targetDefense);
		targetDefense = targetDefense * actorHit.attMgr.getAttributeValueAsPercentFactor(Attribute.AttributeId.DEFEND_BONUS);
		LogMgr.log(LOG_COMBAT, "***targetDefense with defenseBonus: " + targetDefense);
		float targetArmorRating = actorHit.getPassiveArmorRating();
		LogMgr.log(LOG_COMBAT, "***targetArmor Rating: " + targetArmorRating);
		
		//Subtrack target armor rating and defense value
		baseDamage -= targetDefense + targetArmorRating;
		// The floor guarantees every hit deals at least 1, however high defense and armor are.
		if(baseDamage < 1f) {
			baseDamage = 1f;
		}
		
		LogMgr.log(LOG_COMBAT, "Final damage after defense: " + baseDamage);
		LogMgr.log(LOG_COMBAT, "Final damage % health: " + (int)(baseDamage / actorHit.getMaxHealth() * 100f));
		
		return (int)baseDamage;
	}
	
	#region gui callbacks
	
	/// <summary>
	/// The camera mode is saved before switching to Inventory, so onUnpause, through enableMainCam
	/// and popCameraMode, can restore it.
	/// </summary>
	public override void onPause() {
		pushCameraMode();
		CameraMgr.instance.cameraModeId = CameraMgr.Mode.Inventory;
		
		//pausing before cam interps waiting on guis to warmup can be
		//problematic if combat has occured with assets not yet loaded (use effect resources)
		//and then game paused before interp is complete
		WarmupCam.instance.warmUp();
		
		StartCoroutine(capturePausedView());
		
		configPostGuiCamPlayer();
		
	}
	
	public override void onUnpause() {
		enableMainCam();
		
		//we may need to refresh due to compass update when unpausing
		GameActorPlayer.instance.updateGuiIcons(true);
		
	}
	
	/// <summary>
	/// Runs over three frames. The main camera goes off and the capture camera on, then the
	/// post-GUI camera is activated a frame later, and the capture camera is turned off a frame
	/// after that.
	/// </summary>
	private IEnumerator capturePausedView() {
		
		objMainCam.active = false;
		
		objCaptureCam.active = true;
		yield return null;
		objPostGuiCam.SetActiveRecursively(true);
		yield return null;
		objCaptureCam.active = false;
		
	}
	
	/// <summary>
	/// Reverses the pause swap and restores the camera mode saved by pushCameraMode.
	/// </summary>
	public void enableMainCam() {
		
		objMainCam.active = true;
		objCaptureCam.active = false;
		
		GameUtil.setActiveState(objPostGuiCam, false);

		popCameraMode();
	}
	
	/// <summary>
	/// The world-map anchor is moved to the hidden layer and deactivated, while the player anchor
	/// is shown.
	/// </summary>
	public void configPostGuiCamPlayer() {
		objPostGuiCam.transform.position = tPostGuiCamPlayer.transform.position;
		objPostGuiCam.transform.rotation = tPostGuiCamPlayer.transform.rotation;
		GameUtil.setActiveState(tPostGuiCamPlayer.gameObject, true);
		GameUtil.setLayerRecursively(tPostGuiCamWorldMap.gameObject, LAYER_HIDDEN);
		GameUtil.setActiveState(tPostGuiCamWorldMap.gameObject, false);
	}
	
	/// <summary>
	/// Counterpart to configPostGuiCamPlayer: the world-map anchor is moved to the post-GUI layer
	/// and shown, and the player anchor is hidden.
	/// </summary>
	public void configPostGuiCamWorldMap() {
		objPostGuiCam.transform.position = tPostGuiCamWorldMap.transform.position;
		objPostGuiCam.transform.rotation = tPostGuiCamWorldMap.transform.rotation;
		GameUtil.setActiveState(tPostGuiCamWorldMap.gameObject, true);
		GameUtil.setLayerRecursively(tPostGuiCamWorldMap.gameObject, LAYER_POST_GUI);
		GameUtil.setActiveState(tPostGuiCamPlayer.gameObject, false);
		
	}
	
	public void showPlayerModelGui() {
		StartCoroutine(doShowPlayerModelGui());
	}
	
	/// <summary>
	/// The player model goes to the post-GUI layer after a frame, its look is refreshed from
	/// inventory, and trail renderers are hidden. hidePlayerModelGui puts it back on
	/// LAYER_PLAYER_MODEL.
	/// </summary>
	private IEnumerator doShowPlayerModelGui() {
		
		yield return null; //wait a frame - this is always run from inside another coroutine

		Debug.Log("setting player model to post gui layer");
		GameUtil.setLayerRecursively(GameActorPlayer.instance.getGameModel().gameObject, MyGameMgr.LAYER_POST_GUI);
		
		GameActorPlayer.instance.updateModelFromInventory();
		
		GameUtil.hideAllTrailRenderers(GameActorPlayer.instance.getGameModel().gameObject);
	}
	
	
	
	public void hidePlayerModelGui() {
		GameUtil.setLayerRecursively(GameActorPlayer.instance.getGameModel().gameObject, MyGameMgr.LAYER_PLAYER_MODEL);
	}
	
	public GuiFader getGuiFader() {
		return fader;
	}
	
	
	
	#endregion
	

	/// <summary>
	/// Base minus a fraction of itself, truncated toward zero. For base 10 and variance 0.25 the
	/// min is 7 (7.5) and the max in getMaxValue is 12 (12.5).
	/// </summary>
	public static int getMinValue(float baseVal, float variance) {
		
		return (int)(baseVal - variance * baseVal);
		
	}
	
	public static int getMaxValue(float baseVal, float variance) {
		return (int)(baseVal + variance * baseVal);
	}
	
	/// <summary>
	/// SimpleGUI is kept across the load and the game is unpaused before the state turns to LOADING
	/// and the scene changes to "MainMenu".
	/// </summary>
	public void returnToMainMenu() {
		
		//make sure all gui elelents are preserved from destroy during scene load
		DontDestroyOnLoad(SimpleGUI.instance.gameObject);
		
		unpauseGame();
		
		globalState = GlobalState.LOADING;
		SimpleGUI.instance.hideAllElements();
		
		notifyChangeScene();

		Application.LoadLevel("MainMenu");

	}
	
	public void travelToLocation(LocationDef def) {
		// Uses a one-second fade.
		travelToLocation(def, 1f);
	}
	
	/// <summary>
	/// Only stores the target and starts the fade-out with this manager's GameObject; the scene
	/// change itself happens in onFadeOutComplete.
	/// </summary>
	public void travelToLocation(LocationDef def, float fadeTime) {
		print("travel to location: " + def.getText());
		
		defTravelTarget = def;
		
		//make sure all gui elelents are preserved from destroy during scene load
		DontDestroyOnLoad(SimpleGUI.instance.gameObject);
		
		GuiFadeMgr.instance.fadeOut(0f, fadeTime, this.gameObject);
	}
	

	//WORLD CONFIG
	public bool getWorldHeight(Vector3 worldPos, out float h) {
		return getWorldHeight(10f, worldPos, out h);
	}
	
	/// <summary>
	/// A hit reports 0.05 above the surface; a miss returns false and leaves h at the point's own
	/// height.
	/// </summary>
	public bool getWorldHeight(float offsetHeight, Vector3 worldPos, out float h) {
		RaycastHit hit;
		if(Physics.Raycast(worldPos + Vector3.up * offsetHeight, -Vector3.up, out hit, 20f, layerMaskWorld)) {
			h = hit.point.y+0.05f;
			return true;
		} 
		
		h = worldPos.y;
		return false; 
	}
	
	/// <summary>
	/// Like the version above, but with caller-chosen length and mask. It reports the layer hit (-1
	/// on a miss) and draws the ray for 3 seconds in the editor.
	/// </summary>
	public bool getWorldHeight(float offsetHeight, Vector3 worldPos, float distance, int layerMask, out float h, out int layerHit) {
		RaycastHit hit;
		
		Debug.DrawRay(worldPos + Vector3.up * offsetHeight, -Vector3.up * distance, Color.white, 3); 

		if(Physics.Raycast(worldPos + Vector3.up * offsetHeight, -Vector3.up, out hit, distance, layerMask)) {
			layerHit = hit.collider.gameObject.layer;
			h = hit.point.y+0.05f;
			return true;
		} 
		
		h = worldPos.y;
		layerHit = -1;
		return false; 
	}
	
	public void onFadeOutStart() {
	}
	/// <summary>
	/// Saves before anything changes, then records the destination scene and link target for the
	/// loader. Swimming and sneaking are cleared so the player does not arrive in those states, and
	/// "GameLoader" is loaded. defTravelTarget must have been set by travelToLocation.
	/// </summary>
	public void onFadeOutComplete() {
		//we should have all map related table changes stored in the game save file already
		//but now it's time to save the progress
		GameState.saveGame(GameConfig.activeSlotIndex);
		
		GameActorPlayer.instance.currentScene = defTravelTarget.sceneName;
		GameConfig.setLinkTarget(defTravelTarget.targetObjectName);
		
		globalState = GlobalState.LOADING;
		GameActorPlayer.instance.isSwimming = false;
		GameActorPlayer.instance.isSneaking = false;

		unpauseGame();
		
		SimpleGUI.instance.hideAllElements();
		
		notifyChangeScene();

		Application.LoadLevel("GameLoader");
	}
	
	
	//scene loading
	public void loadScene(string sceneName) {
		StartCoroutine(doLoad(sceneName));
	}
	
	/// <summary>
	/// Only the low-end device generation swaps these four levels for their reduced versions; any
	/// other name or generation passes through unchanged.
	/// </summary>
	protected string getRealLevelName(string levelName) {
		if(DEVICE_GEN != DEVICE_GEN1) {
			return levelName;
		}
		if(levelName == "forest_level3") {
			return "forest_level3_low";
		}
		if(levelName == "aven_city_scaled") {
			return "aven_city_scaled_low2";
		}
		if(levelName == "meadow") {
			return "meadow_low";
		}
		if(levelName == "snow_level") {
			return "snow_level_low";
		}
		return levelName;
	}
	
	IEnumerator doLoad(string levelName) {
		// Gameplay is frozen during the load, while this coroutine still advances once per frame
		// because yield return null does not depend on timeScale.
		Time.timeScale = 0;
		
		DontDestroyOnLoad(SimpleGUI.instance.gameObject);
		
		
		GameUtil.setActiveState(progress.gameObject, true);

		progress.setProgress(0);
		yield return null; //otherwise, bar can be all to left or to filled when starting
		
		AsyncOperation op = Application.LoadLevelAsync(getRealLevelName(levelName));
		float currProgress = 0;
		// The first phase mirrors the async operation's progress.
		while(!op.isDone) {
			
			if(progress != null) {
			
				currProgress = op.progress;
				progress.setProgress(currProgress);
			}
		
			yield return null;
			
			
		}
		
		// The second phase animates the bar from its last value up to 1 in steps of 0.1 per frame.
		// The null checks end it if the bar's object has been destroyed.
		bool done = false;
		while(!done) {
			if(progress == null) {
				done = true;
			} else {
				currProgress += 0.1f;
				if(currProgress >= 1) {
					currProgress = 1;
					done = true;
				}
				progress.setProgress(currProgress);
			}
			yield return null;
		}
		
		progress.setProgress(0);
		GameUtil.setActiveState(progress.gameObject, false);

		// Normal speed is restored only after the bar is hidden.
		Time.timeScale = 1;
		yield return null;
		
		
	}

	//Audio bullet time hack (because game slows down all audio by timescale, only do bullet time towards end so as not to waste too much time)
	public void bulletTime(float duration) {
		StartCoroutine(doBulletTime(duration));
		
	}
	
	/// <summary>
	/// Slows the game to a fifth of normal speed with a smaller physics step. The duration is
	/// counted in real time and only while not paused. On finishing it sets timeScale to 1 and
	/// fixedDeltaTime to 0.03, not the values from before, so with overlapping calls the first to
	/// finish restores normal speed.
	/// </summary>
	IEnumerator doBulletTime(float duration) {
		Time.timeScale = 0.2f;
		Time.fixedDeltaTime = 0.005f;
		float timeElapsed = 0;
		bool done = false;
		while(!done) {
			if(!isGamePaused()) {
				timeElapsed += SimpleGUI.instance.timeDeltaReal;
				if(timeElapsed >= duration) {
					Time.timeScale = 1;
					Time.fixedDeltaTime = 0.03f;
					done = true;
				}
			}
			yield return null;

		}
		
	}
	
	/// <summary>
	/// Sensitivity is scaled to 20 + 100 * pref in the editor and 10 + 30 * pref elsewhere, so the
	/// 0.3 default gives 50 or 19. Music volume is applied to this object's AudioSource. The int
	/// prefs map to the option flags, with auto aim and auto run on by default and invert Y off.
	/// </summary>
	public void applyOptions() {
		print("applying Options");
		SwipeLook swl = GameObject.Find("SwipeLook").GetComponent<SwipeLook>();
		float sens = PlayerPrefs.GetFloat(OPTION_SENSITIVITY, 0.3f);
		print("***Pref Sensitivity: " + sens);
		float sensScaled = 0;
		if(Application.isEditor) {
			sensScaled = 20 + sens * 100;
		} else {
			sensScaled = 10 + sens * 30;
		}
		swl.sensitivity = sensScaled;
		
		float viewDistPref = PlayerPrefs.GetFloat(OPTION_VIEW_DISTANCE, getViewDistanceDefault());
		print("***Pref View Distance: " + viewDistPref);
		VIEW_FACTOR = 0.75f + 0.5f * viewDistPref;
		GameActorPlayer.instance.updateViewFactor();
		
		float musicVol = PlayerPrefs.GetFloat(OPTION_MUSIC_VOLUME, 0.4f);
		print("***Pref Music Volume: " + musicVol);
		audio.volume = musicVol;
		
		optionAutoAim = GameUtil.convertIntToBool(PlayerPrefs.GetInt(OPTION_AUTO_AIM, 1));
		optionAutoRun = GameUtil.convertIntToBool(PlayerPrefs.GetInt(OPTION_AUTO_RUN, 1));
		optionInvertY = GameUtil.convertIntToBool(PlayerPrefs.GetInt(OPTION_INVERT_Y, 0));
		difficulty = PlayerPrefs.GetFloat(OPTION_DIFFICULTY, 0.34f);
		ATTACK_STYLE = PlayerPrefs.GetInt(OPTION_ATTACK_STYLE, MyGameMgr.ATTACK_STYLE_BUTTON);
		
		applyGuiOptions();
		
	}
	
	/// <summary>
	/// Lower device generations get shorter defaults. Generation 1 gives 0 (VIEW_FACTOR 0.75), and
	/// any generation past 3 gives 0.7 (1.1).
	/// </summary>
	public static float getViewDistanceDefault() {
		if(DEVICE_GEN == DEVICE_GEN1) {
			return 0f;
		} else if(DEVICE_GEN == DEVICE_GEN2) {
			return 0.2f;
		} else if(DEVICE_GEN == DEVICE_GEN3) {
			return 0.6f;
		} 
		return 0.7f;
	}
	
	protected bool guiInitialized = false;
	public void onGuiInitialized() {
		guiInitialized = true;
		
		applyGuiOptions();
	}
	
	/// <summary>
	/// Each button is optional. On the first run its current position is written to PlayerPrefs, so
	/// later runs read the stored value. AnimatedButton and SimpleButton use different setters for
	/// the same relative position.
	/// </summary>
	protected void applyGuiOptions() {
		
		if(!guiInitialized) {
			return;
		}
		
		// Buttons positions
		float x, y;
		GameObject objBtnAttack = GameObject.Find("BtnAttack");
		if(objBtnAttack != null) {
			AnimatedButton btnAtt = GameObject.Find("BtnAttack").GetComponent<AnimatedButton>();	
			x = PlayerPrefs.GetFloat(OPTION_BTN_ATTACK_X, btnAtt.relPos.x);
			y = PlayerPrefs.GetFloat(OPTION_BTN_ATTACK_Y, btnAtt.relPos.y);
			PlayerPrefs.SetFloat(OPTION_BTN_ATTACK_X, x);
			PlayerPrefs.SetFloat(OPTION_BTN_ATTACK_Y, y);
			btnAtt.setNewGuiPos(new Vector2(x, y));
		}
		
		GameObject objBtnJump = GameObject.Find("BtnJump");
		if(objBtnJump != null) {
			SimpleButton btnJmp = GameObject.Find("BtnJump").GetComponent<SimpleButton>();
			x = PlayerPrefs.GetFloat(OPTION_BTN_JUMP_X, btnJmp.relPos.x);
			y = PlayerPrefs.GetFloat(OPTION_BTN_JUMP_Y, btnJmp.relPos.y);
			PlayerPrefs.SetFloat(OPTION_BTN_JUMP_X, x);
			PlayerPrefs.SetFloat(OPTION_BTN_JUMP_Y, y);
			btnJmp.setPositionGuiRelative(new Vector2(x, y));
		}
		
		
		GameObject objBtnMagic = GameObject.Find("BtnMagic");
		if(objBtnMagic != null) {
			AnimatedButton btnMag = GameObject.Find("BtnMagic").GetComponent<AnimatedButton>();
			x = PlayerPrefs.GetFloat(OPTION_BTN_MAGIC_X, btnMag.relPos.x);
			y = PlayerPrefs.GetFloat(OPTION_BTN_MAGIC_Y, btnMag.relPos.y);
			PlayerPrefs.SetFloat(OPTION_BTN_MAGIC_X, x);
			PlayerPrefs.SetFloat(OPTION_BTN_MAGIC_Y, y);
			btnMag.setNewGuiPos(new Vector2(x, y));
		}
		
		
		
		GameObject objBtnActivate = GameObject.Find("BtnActivate");
		if(objBtnActivate != null) {
			SimpleButton btnActivate = GameObject.Find("BtnActivate").GetComponent<SimpleButton>();
			x = PlayerPrefs.GetFloat(OPTION_BTN_ACTIVATE_X, btnActivate.relPos.x);
			y = PlayerPrefs.GetFloat(OPTION_BTN_ACTIVATE_Y, btnActivate.relPos.y);
			PlayerPrefs.SetFloat(OPTION_BTN_ACTIVATE_X, x);
			PlayerPrefs.SetFloat(OPTION_BTN_ACTIVATE_Y, y);
			btnActivate.setPositionGuiRelative(new Vector2(x, y));
		}
		
	}

	
	//WORLD UTILS
	public static GameObject createWorldItem(ItemDef def, Vector3 pos, Quaternion rot) {
		
		Object obj = null;
		
		//try world item first
		string path = null;
		
		path = ItemDefMgr.RESOURCE_WORLD_BASE+def.guiPrefabName;
		obj = Resources.Load(path);
		if(obj != null) {
			print("Created world object: " + path);
		}
		
		if(obj == null) {
			//try gui in case world doesn't exist
			path = ItemDefMgr.RESOURCE_GUI_BASE+def.guiPrefabName;
			obj = Resources.Load(path);

		}
		
		if(obj != null) {
			print("Created world object: " + path);
		}
		
		GameObject objWorld = (GameObject)Instantiate(obj);
		
		//hide the highlight
		GameObject objHilight = GameUtil.FindFromBase(objWorld, "Hilight");
		if(objHilight != null) {
			objHilight.SetActiveRecursively(false);
		}
		
		objWorld.transform.position = pos;
		objWorld.transform.rotation = rot;
		
		ensureCollider(objWorld);
		
		WorldItem worldItem = objWorld.GetComponent<WorldItem>();
		if(worldItem == null) {
			worldItem = objWorld.AddComponent<WorldItem>();
		}
		worldItem.itemId = def.id;
		objWorld.layer = LAYER_WORLD_PHYSICS;
		
		return objWorld;
	}
	
	/// <summary>
	/// Adds a BoxCollider only when the object has no collider; null input is ignored.
	/// </summary>
	public static void ensureCollider(GameObject obj) {
		if(obj == null) {
			return;
		}
		if(obj.collider == null) {
			obj.AddComponent<BoxCollider>();
		}
	}
	
	/// <summary>
	/// Makes the object a solid, non-kinematic, interpolated rigidbody. Box colliders are enlarged
	/// so each scaled axis is at least 0.2. A size of 1 at scale 0.1 is scaled to 0.1, so it
	/// becomes 2, giving 0.2 after scaling; axes with zero scale are left alone.
	/// </summary>
	public static void ensureWorldPhysics(GameObject obj) {
		if(obj == null) {
			return;
		}
		if(obj.collider == null) {
			obj.AddComponent<BoxCollider>();
		}
		
		if(obj.rigidbody == null) {
			obj.AddComponent<Rigidbody>();
		}
		obj.collider.isTrigger = false;
		if(obj.collider is BoxCollider) {
			BoxCollider b = (BoxCollider)obj.collider;
			//foot collider for townfolk npc is to wide that when knocked out, 
			//they drop on the ground and treat their foot collider as a ramp and roll down the hills
			if(b != null) {
				float minSize = 0.2f;
				Vector3 scaledSize = b.size;
				Vector3 localScale = obj.transform.localScale;
				scaledSize.Scale(localScale);
				Vector3 adjSize = b.size;
				if(scaledSize.x < minSize && localScale.x != 0) {
					adjSize.x = minSize / localScale.x;
				}
				if(scaledSize.y < minSize && localScale.y != 0) {
					adjSize.y = minSize / localScale.y;
				}
				if(scaledSize.z < minSize && localScale.z != 0) {
					adjSize.z = minSize/ localScale.z;
				}
				b.size = adjSize;
			}
		}
		
		obj.rigidbody.isKinematic = false;
		obj.rigidbody.interpolation = RigidbodyInterpolation.Interpolate;
		
	}
	
	/// <summary>
	/// The drop coroutine runs on the scene's MyGameMgr, so one must be loaded.
	/// </summary>
	public static void dropWorld(GameObject obj) {
		
		if(obj == null) {
			return;
		}
		
		ensureWorldPhysics(obj);
		
		obj.rigidbody.useGravity = true;
		getInstance().StartCoroutine(getInstance().doDropWorld(obj));
	}
	
	/// <summary>
	/// Each loop waits two frames and stops once the object is destroyed or its rigidbody sleeps.
	/// The ray starts 10 above the start height and ends at the current position. Start at y 5,
	/// ground at 0 (h 0.05), object at -12: the probe hits the ground, -12 is below h - 10.05, so
	/// the object is put to sleep and placed at y 0.
	/// </summary>
	protected IEnumerator doDropWorld(GameObject obj) {
		
		if(obj != null) {
			
			ensureWorldPhysics(obj);
			
			obj.rigidbody.useGravity = true;
			float startY = obj.transform.position.y;
	
			bool done = false;
			while(!done) {
				
				
				yield return null;
				if(obj == null) {
					done = true;
				} else if(obj.rigidbody.IsSleeping()) {
					done = true;
				} else {
					
					
					float h;
					int layerHit;
					float probeOffset = startY - obj.transform.position.y + 10f;
					if(MyGameMgr.getInstance().getWorldHeight(probeOffset, obj.transform.position, probeOffset, layerMaskWorld, out h, out layerHit)) {
						if(obj.transform.position.y < h-10.05f) {
							obj.rigidbody.Sleep();
							obj.transform.position = new Vector3(obj.transform.position.x, h-0.05f, obj.transform.position.z);
						}
					}
					
	
				}
				yield return null;
			}
			
	
			print("doDropWorld finished");
		}
		
	}
	
	/// <summary>
	/// Witnessed only when the player is not sneaking and any collider on the friendly layer lies
	/// within 10 units, with no line-of-sight test.
	/// </summary>
	public bool isCrimeWitnessed() {
		//if they are visible
		if(!GameActorPlayer.instance.isSneaking) {
			Collider[] friendlies = Physics.OverlapSphere(GameActorPlayer.instance.myTransform.position, 10, 1<<LAYER_FRIENDLY);
			if(friendlies.Length > 0) {
				return true;
			}
		}
		return false;
	}
	
}
