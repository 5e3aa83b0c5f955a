/*
 * Runs the player-controlled actor. It turns stick, swipe and button input into movement and into
 * a combat state machine covering melee, bow, crossbow, gun and magic, and it handles periodic
 * upkeep such as hunger, regeneration and stealth detection. Unity calls Awake, Start and
 * OnLevelWasLoaded, while the game manager drives onGameInit, onUpdate, onFrame and onGameTick.
 * The button callbacks only record button states, and the per-frame code acts on them later. Three
 * models share the appearance settings, and only one of them is active at a time. Reputation,
 * premium currency, hunger and tick count are written to the actor's data table by onGameSave and
 * read back by onGameLoad.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameActorPlayer : GameActor {
	/// <summary>
	/// Gravity applied on land. onEnterSwim swaps in a small value and onLeaveSwim restores this
	/// one.
	/// </summary>
	public static float DEFAULT_GRAVITY = -15f;
	public static float DEFAULT_MOVE_SPEED = 4f;
	/// <summary>
	/// Eleven labels indexed by reputation / 100 in getReputationDesc, so 0-99 maps to the first
	/// entry and exactly 1000 maps to the last.
	/// </summary>
	public static string[] ReputationDesc = new string[] { "Villainous", "Wicked", "Criminal", "Neutral", "Respected", "Benevolent", "Honorable", "Chivalrous", "Noble", "Heroic", "Legendary" };

	/// <summary>
	/// Keys under which onGameSave writes and onGameLoad reads player state in the actor's data
	/// table.
	/// </summary>
	public static string PROP_CURRENT_SCENE = "CurrentScene";
	public static string PROP_CUSTOM_HEAD = "CustomHead";
	public static string PROP_CUSTOM_BEARD = "CustomBeard";
	public static string PROP_CUSTOM_HAIR = "CustomHair";
	public static string PROP_HAIR_COLOR = "HairColor";
	public static string PROP_SKIN_COLOR = "SkinColor";
	public static string PROP_FACE = "Face";
	public static string PROP_FACE_DETAIL = "FaceDetail";
	public static string PROP_EYE_COLOR = "EyeColor";
	public static string PROP_RIDE_EFFECT_ID = "RideEffectId";
	public static string PROP_REPUTATION = "Reputation";
	public static string PROP_IAP_CURRENCY = "IapCurrency";
	public static string PROP_HUNGER = "Hunger";
	public static string PROP_TICK_COUNT = "TickCount";
	/// <summary>
	/// Field of view that zoomOut restores and that zoomIn starts its lerp from.
	/// </summary>
	public static float DEFAULT_FOV = 60f;

	/// <summary>
	/// Assigned in Awake and again at init level ONE. Other code, and updateGuiIcons and
	/// checkWillHitValidActor here, read the player through it.
	/// </summary>
	public static GameActorPlayer instance;

	public string currentScene;
	/// <summary>
	/// Horizontal swipe gathered since the previous frame. onFrame copies it out of SwipeLook and
	/// zeroes the source, then compares its size with a threshold to set isTurning.
	/// </summary>
	public float turnAggregate;
		
	public SimplePushButton attackButton;
	protected BtnSwipeLook attackBtnSwipeLook;
	public SimpleGUIElement jumpButton;
	public SimpleGUIElement magicButton;
	public SimpleGUIElement camModeButton;
	
	/// <summary>
	/// Written by the onAction* callbacks and polled by onFrame, updateCombatState, onAttack and
	/// the aiming coroutines, so input and reaction can happen in different frames.
	/// </summary>
	public SimpleButton.ButtonState attackBtnState = SimpleButton.ButtonState.BTN_INACTIVE;
	public SimpleButton.ButtonState magicBtnState = SimpleButton.ButtonState.BTN_INACTIVE;
	public SimpleButton.ButtonState blockButtonState = SimpleButton.ButtonState.BTN_INACTIVE;

	public ActionPanel actionPanel;
	public Vector3 cameraOffset = new Vector3(0,1.5f,0);
	public float rotationalDamping = 10f;
	public float positionDamping = 10f;
	public float camDistanceThirdPerson = 1.2f;
	public float camHeightThirdPerson = 0.3f;
	public float camOffsetShoulder = 0.5f;
	public float camDistanceWeaponThirdPerson = 1.2f;
	public float camHeightWeaponThirdPerson = 0.3f;
	public float camOffsetShoulderWeapon = 0.5f;
	public float autoTargetRange = 5.0f;
		
	/// <summary>
	/// Current lock-on target. findTarget searches only while this is null, and clearTarget resets
	/// it on level load and on death.
	/// </summary>
	public GameActor actorTarget;
	
	/// <summary>
	/// Created by createModels. setActiveModel makes one of them the active gameModel and moves the
	/// others to the hidden layer.
	/// </summary>
	protected GameModelPlayer gameModelFirst;
	protected GameModelPlayer gameModelThird;
	protected GameModelPlayer gameModelEquip;
	protected Camera camMain;
	protected VirtualStick stick;
	/// <summary>
	/// Empty child placed at cameraOffset. createModels reparents the first-person model under it.
	/// </summary>
	protected Transform tCamControl;
	protected int indexCustomHead;
	protected int indexCustomBeard;
	protected int indexCustomHair;
	protected int indexFace;
	protected int indexFaceDetail;
	
	protected Color colorHair;
	protected Color colorSkin;
	protected Color colorEyes = Color.gray;

	protected SwipeLook swipeLook;
	
	public QuestMgr questMgr {get;set;}
	public AchievementMgr achievementMgr {get;set;}
	public TalentMgr talentMgr {get;set;}
	
	/// <summary>
	/// Layers the player's weapons affect. onGameInit fills it at level ONE with the enemy and
	/// NPC-model layers, and findTarget and checkWillHitValidActor filter hits by it.
	/// </summary>
	protected LayerList effectLayerList = new LayerList();

	protected float timeLastMagicAttack = 0f;
	protected float timeNextTargetCheck = 0f;
	protected float timeLastAttackActivated = 0f;
	private RaycastHit hitInfo;
	
	/// <summary>
	/// Kept between 0 and 1000 by modifyReputation and setReputation. Values below 300 make
	/// isCriminal true.
	/// </summary>
	protected int reputation = 0;
	protected int iapCurrency = 0;
	/// <summary>
	/// Rises by one every 30 game ticks up to hungerLevelStarving. Eating subtracts the food's
	/// power, and the result scales regeneration through getHungerRegenerationFactor.
	/// </summary>
	protected int hunger = 0;
	protected int hungerLevelHungry = 5;
	protected int hungerLevelStarving = 10;
	protected int tickCount = 0;
	
	protected float timeNextSneakCheck = 0f;
	protected float maxDetectHiddenRange = 15f;
	
	/// <summary>
	/// Moment after which weapons count as sheathed. onUpdate and notifyAggro keep pushing it
	/// forward while combat activity continues.
	/// </summary>
	protected float timeSheatheWeapons = 0f;
	
	protected LayerCullConfig layerCull;
	
	/// <summary>
	/// Scratch counters that checkDetected resets and refills on every call.
	/// </summary>
	private int nearbyEnemies = 0;
	private int nearbyFriendly = 0;
	private int nearbyMaxLevel = 0;
	
	/// <summary>
	/// Limits the encumbered message in onMoveStateChange to at most once every 3 seconds.
	/// </summary>
	protected float timeLastEncumberedMessage = 0;
	
	// ==========================================
	// Awake Init One
	// ==========================================
	private void Awake(){
		// Caps the frame rate at 60.
		Application.targetFrameRate = 60;

		// Publishes this actor as the static player as soon as it wakes.
		instance = this;
		
		// transform
		myTransform = transform;
		
		
		controller = (CharacterController)gameObject.GetComponent( typeof(CharacterController));
		
		achievementMgr = GetComponent<AchievementMgr>();
		
		camMain = Camera.main;
		tCam = camMain.transform;
		
		// Builds the CamControl pivot 1.5 units above the player by default. It must exist before
		// createModels runs, because that method parents the first-person model to it.
		GameObject objCamControl = new GameObject("CamControl");
		tCamControl = objCamControl.transform;
		tCamControl.parent = myTransform;
		tCamControl.localPosition = cameraOffset;
		tCamControl.localRotation = Quaternion.identity;
		// The new object isn't stored here. Later code reaches the camera manager through
		// CameraMgr.instance.
		new CameraMgr(camMain);
		
		// Placeholder move timer. onGameInit at level ONE replaces it with a 0.3 second timer.
		timerMove = new ActionTimer(this,0.2f);
		combatState = CombatState.NONE;
		
		questMgr = GetComponent<QuestMgr>();
		talentMgr = GetComponent<TalentMgr>();

		// Applies the culling call for the hidden layer to the main camera. setActiveModel moves
		// every inactive model onto that layer.
		MyGameMgr.cullLayer(camMain, MyGameMgr.LAYER_HIDDEN);
	}

	public void notifyAggro() {
		// Keeps weapons drawn for at least two more seconds after an aggro notice, because
		// onUpdate sheathes only once Time.time passes this value.
		timeSheatheWeapons = Time.time + 2f;
	}
	
	public int getTickCount() {
		return this.tickCount;
	}
	
	/// <summary>
	/// Returns the same constant ID for every instance.
	/// </summary>
	public override string generateID() {
		return "Player";
	}
	
	// ==========================================
	// START Init One
	// ==========================================
	void Start(){
		// Registers with the game manager, passing 0.1, and sets updateFrame. The manager drives
		// the onUpdate, onFrame and onGameTick overrides below.
		GameMgr.registerGameBehaviour(this, 0.1f);
		updateFrame = true;
		// A scene object named SwipeLook that carries a SwipeLook component must exist, or this
		// lookup throws. onFrame reads swipeLook every frame without a null check.
		swipeLook = GameObject.Find("SwipeLook").GetComponent<SwipeLook>();
		attackBtnSwipeLook = attackButton.GetComponent<BtnSwipeLook>();
		BtnSwipeLook magicBtnLook = magicButton.GetComponent<BtnSwipeLook>();
		// The magic button always steers the camera. The attack button's look is switched on and
		// off by updateGuiIcons and by block and parry states.
		magicBtnLook.setEnableLook(true);
	}
	
	private void OnLevelWasLoaded(int level) {
		// Resets per-scene motion after a load: no fog, no vertical speed, no move direction and a
		// fresh grounded time, so the player doesn't carry a fall or a slide into the new scene.
		RenderSettings.fog = false;
		moveY = 0f;
	    moveDir = Vector3.zero;
	    timeLastGrounded = Time.time;

		// Empties the attack, hit and interrupt time lists so timers from the old scene don't
		// affect the new one.
		listTimeAttack.Clear();
		listTimeHit.Clear();
		listTimeInterrupt.Clear();
	
	    clearTarget();
	    clearAutoMove();
	
		print("OnEnable GameActorPlayer, currentScene " + currentScene + " loaded: " + Application.loadedLevelName + " globalState: " + MyGameMgr.globalState);
		// Gameplay-only setup: fade in, show the game GUI, refresh the model and icons, and place
		// the player at a pending link target.
		if (MyGameMgr.globalState == MyGameMgr.GlobalState.PLAY) {
			GuiFadeMgr.instance.fadeIn(0.3f, 1f, this.gameObject);
	
			SimpleGUI.instance.showElementsWithTag(MyGameMgr.TAG_GUI_GAME);
	
			//so that the "minimap" gets renabled
			this.getGameModel().gameObject.SetActive(false);
			this.getGameModel().gameObject.SetActive(true);
			updateGuiIcons(true);
			
			// Leaves the ride camera and the mount when the new scene forbids riding.
			if (CameraMgr.instance.cameraModeId == CameraMgr.Mode.Ride && !canRideHere()) {
				dismount();
			}
			
			// A pending link target moves the player onto a named scene object. It is cleared
			// after one attempt, whether or not the object was found.
			if (GameConfig.linkToTarget) {
				print("linking to target: " + GameConfig.linkTargetName);
				GameObject objTarget = GameObject.Find(GameConfig.linkTargetName);
				if (objTarget != null) {
					myTransform.position = objTarget.transform.position;
					myTransform.rotation = objTarget.transform.rotation;
					// Resets the camera mode so the camera follows the jump to the new position.
					CameraMgr.instance.cameraMode.onReset();
					print("setting player position to target: " + objTarget.name);
				} else {
					print("could not find link target: " + GameConfig.linkTargetName);
				}
				GameConfig.clearLinkTarget();
			}
		}
		
		// Passing true moves the look camera to its start position now and clears any pending look
		// input.
		if ( swipeLook != null ) {
			swipeLook.setInitialCameraPosition(true);
			swipeLook.clearLook();
		}
		
		// Uses the scene's own culling config if it has one. updateViewFactor falls back to
		// default culling when this is null.
		layerCull = (LayerCullConfig) FindObjectOfType(typeof(LayerCullConfig));

		updateViewFactor();
	}

	public void updateViewFactor() {
		if (layerCull != null) {
			layerCull.configureCulling(CameraMgr.instance.camMain);
		} else {
			LayerCullConfig.setDefaultCulling(CameraMgr.instance.camMain);
		}
		// Scales the far clip that the culling step has just set. For example, 200 with a factor
		// of 1.5 gives 300. Because culling is reconfigured on every call, repeated calls don't
		// compound.
		CameraMgr.instance.camMain.farClipPlane *= MyGameMgr.VIEW_FACTOR;
		// First-generation devices get a fixed far clip of 70, whatever the view factor.
		if (GameMgr.DEVICE_GEN == GameMgr.DEVICE_GEN1) {
			 CameraMgr.instance.camMain.farClipPlane = 70f;
		}
	}

	public bool canFastTravel() {
		if (isSwimming) {
			return false;
		}
		
		if (isInCombat()) {
			return false;
		}
		
		if (isClimbing) {
			return false;
		}
		
		// Scenes with no info entry allow fast travel. Only an entry whose allowFastTravel is
		// false blocks it.
		if (GameConfig.getSceneInfo(currentScene) != null && !GameConfig.getSceneInfo(currentScene).allowFastTravel) {
			return false;
		}
		
		// Indoor light mode also blocks fast travel. This check is skipped when no LightMgr
		// exists.
		if (LightMgr.instance != null && LightMgr.instance.worldLightMode == LightMgr.WorldLightMode.INDOOR) {
			return false;
		}
		
		return true;
	}
	
	public void onFadeInStart() {
	}
	
	public void onFadeInComplete() {
		// done fading in, no longer need gui texture camera rendering
		GuiFadeMgr.instance.disableGuiTextureCam();
	}

	// ==========================================
	// Init One
	// ==========================================
	public override void onGameInit(GameBehaviour.InitLevel initLevel) {
		// Level ONE builds models, timers, effect layers and attribute modifiers. Level THREE
		// makes the player persist across scenes and picks the camera mode.
		if (initLevel == GameBehaviour.InitLevel.ONE) {
			instance = this;
			SimpleGUI.instance.cullGuiLayers(camMain);
			effectLayerList.addLayer(MyGameMgr.LAYER_ENEMY);
			effectLayerList.addLayer(MyGameMgr.LAYER_NPC_MODEL);
	
			animTrack = new AnimTrack();
			timerMove = new ActionTimer(this,0.3f);
			timerAttack = new ActionTimer(this,1f);
			timerSpecial = new ActionTimer(this,3f);

			// Must come before the next line, because createModels sets gameModel through
			// setActiveModel.
			createModels(
				GameModel.RESOURCE_BASE + "mainDudeFirst", 
				GameModel.RESOURCE_BASE + "mainDudeThird", 
				GameModel.RESOURCE_BASE + "mainDudeEquip"
			);
			gameModel.setCurrentAnimMoveGroup(GameModel.ANIM_GROUP_MOVE_DEFAULT);
			
			// Inventory changes are reported to this actor, which reacts in onEquipmentChanged.
			inventory.addListener(this);
			
			// The attribute manager combines modifiers from the inventory, the talents and an
			// actor attribute modifier.
			attMgr.addModifier(inventory);
			attMgr.addModifier(talentMgr);
			
			ActorAttributeModifier attrMod = new ActorAttributeModifier(this);
			attMgr.addModifier(attrMod);
		} else if (initLevel == GameBehaviour.InitLevel.THREE) {
			// Keeps the player across scene loads. This is why OnLevelWasLoaded has to clear
			// per-scene state itself.
			DontDestroyOnLoad(this.gameObject);
			CameraMgr.instance.cameraModeId = CameraMgr.Mode.Third;
			updateAnimMoveGroup();
		
			print("Player Gold: " + inventory.getGold());
		}
	}

	public void setWorldLocation(string sceneName, Vector3 pos, float facing) {
		// Stores the scene name that onGameSave writes. facing is a yaw in degrees about the
		// vertical axis.
		currentScene = sceneName;
	
		myTransform.position = pos;
		myTransform.rotation = Quaternion.Euler(0, facing, 0);
		
		if ( swipeLook != null ) {
			// false resets the look state without moving the camera at once.
			swipeLook.setInitialCameraPosition(false);
			swipeLook.clearLook();
		}
		
		printStats("setWorldLocation");
	}
	
	public void setWorldPositionAndRotation(Vector3 pos, Quaternion qRot) {
		setWorldPositionAndRotation(pos, qRot, true);
	}
	
	public void setWorldPositionAndRotation(Vector3 pos, Quaternion qRot, bool updateCamPosition) {
		myTransform.position = pos;
		myTransform.rotation = qRot;
		// Marks the player as freshly grounded with no vertical speed, so a teleport doesn't start
		// a fall. Jumps in onAction also check timeLastGrounded.
		timeLastGrounded = Time.time;
		groundedLastFrame = true;
		moveY = 0f;
		clearAutoMove();
		
		if ( swipeLook != null ) {
			swipeLook.setInitialCameraPosition(updateCamPosition);
			swipeLook.clearLook();
		}
	}
	
	public void setWorldRotation(Quaternion qRot) {
		setWorldRotation(qRot, true);
	}
	
	public void setWorldRotation(Quaternion qRot, bool updateCamPosition) {
		// Also refreshes the grounded time, so turning in midair can't count as a long fall.
		myTransform.rotation = qRot;
		timeLastGrounded = Time.time;
		groundedLastFrame = true;
	
		if ( swipeLook != null ) {
			swipeLook.setInitialCameraPosition(updateCamPosition);
			swipeLook.clearLook();
		}
	}

	public void initForNewGame() {
		// Both variants only add to the inventory and never empty it, so they expect a cleared
		// actor (see clearGameState).
		if (GameConfig.enableDebug) {
			initForNewDebugGame();
		} else {
			initForNewNormalGame();
		}
	}
	
	public void initForNewNormalGame() {
		hasDied = false;	
		level = 1;
		iapCurrency = 0;
		reputation = 350;
		// The three loops depend on the declaration order of AttributeId, from STRENGTH to
		// STEALTH_ACTION, STRENGTH to SPIRIT and AXE to NATURAL. Reordering the enum changes which
		// attributes get reset.
		for (Attribute.AttributeId attId = Attribute.AttributeId.STRENGTH; attId <= Attribute.AttributeId.STEALTH_ACTION; attId++) {
			attMgr.setAttribute(attId,0);
		}
		for (Attribute.AttributeId attId = Attribute.AttributeId.STRENGTH; attId <= Attribute.AttributeId.SPIRIT; attId++) {
			attMgr.setAttribute(attId,0);
		}
		for (Attribute.AttributeId attId = Attribute.AttributeId.AXE; attId <= Attribute.AttributeId.NATURAL; attId++) {
			attMgr.setAttribute(attId,0);
		}
		// Starting values: endurance 2, blade 5 and defend 5. Every other attribute stays at 0.
		attMgr.setAttribute(Attribute.AttributeId.ENDURANCE,2);
		attMgr.setAttribute(Attribute.AttributeId.BLADE,5.0f);
		attMgr.setAttribute(Attribute.AttributeId.DEFEND,5.0f);
		attMgr.attributePointsToSpend = 0;
		talentMgr.talentPointsToSpend = 0;
		// Fills health and mana to whatever the maxima are after the attribute reset.
		setCurrentHealth(getMaxHealth());
		setCurrentMana(getMaxMana());
		inventory.setGold(75);
		inventory.addItemInstances(ItemDefMgr.getItemDef("Bread"),3);
		inventory.addItemInstance(ItemDefMgr.getItemDef("GemSwordIntro"));
		inventory.addItemInstance(ItemDefMgr.getItemDef("FineNickel"));
		inventory.addItemInstance(ItemDefMgr.getItemDef("QualityMetalPauldrons"));
		inventory.addItemInstance(ItemDefMgr.getItemDef("NickelWarHelm"));
		inventory.addItemInstance(ItemDefMgr.getItemDef("WarShield"));
		// Items must already be in the inventory, because equipItem receives the instance that
		// findItembyId returns.
		equipItem(inventory.findItembyId("GemSwordIntro"));
		equipItem(inventory.findItembyId("FineNickel"));
		equipItem(inventory.findItembyId("QualityMetalPauldrons"));
		equipItem(inventory.findItembyId("NickelWarHelm"));
		equipItem(inventory.findItembyId("WarShield"));

		string idStr = null;
		
		// Grants the starting location achievement.
		idStr = AchievementMgr.getAchievementUniqueId(AchievementMgr.AchType.LOCATION,"SouthAven");
		achievementMgr.ensureAchievement(idStr);
	}
	
	public void initForNewDebugGame() { 
		hasDied = false;	
		// Starts at the configured debug level, and the next values scale with it.
		level = GameConfig.DEBUG_GAME_START_LEVEL;
		iapCurrency = 10000; //debug
		reputation = 350;
		for (Attribute.AttributeId attId = Attribute.AttributeId.STRENGTH; attId <= Attribute.AttributeId.STEALTH_ACTION; attId++) {
			attMgr.setAttribute(attId,0);
		}
		for (Attribute.AttributeId attId = Attribute.AttributeId.STRENGTH; attId <= Attribute.AttributeId.SPIRIT; attId++) {
			// Core attributes get level − 1, so level 10 gives 9 each.
			attMgr.setAttribute(attId,level - 1); //debugging
		}
		for (Attribute.AttributeId attId = Attribute.AttributeId.AXE; attId <= Attribute.AttributeId.NATURAL; attId++) {
			// Weapon and magic skills start 5 below the level's skill cap. For example, a cap of
			// 40 gives 35.
			attMgr.setAttribute(attId,MyGameMgr.getMaxSkillLevel(level) - 5f); //debugging
		}
		attMgr.setAttribute(Attribute.AttributeId.PICK_LOCK,0);
		// Endurance is 2 plus level − 1, which is 11 at level 10.
		attMgr.setAttribute(Attribute.AttributeId.ENDURANCE,2f + level - 1);
		attMgr.attributePointsToSpend = 0;
		talentMgr.talentPointsToSpend = 20; //debugging
		setCurrentHealth(getMaxHealth());
		setCurrentMana(getMaxMana());
		inventory.setGold(5000);
		inventory.addItemInstances(ItemDefMgr.getItemDef("Bread"),3);
		inventory.addItemInstance(ItemDefMgr.getItemDef("GemSword"));
		inventory.addItemInstance(ItemDefMgr.getItemDef("IronLongsword"));
		inventory.addItemInstance(ItemDefMgr.getItemDef("IronLongAxe"));
		inventory.addItemInstance(ItemDefMgr.getItemDef("AngelSword"));
		inventory.addItemInstance(ItemDefMgr.getItemDef("EyeSword"));
		inventory.addItemInstance(ItemDefMgr.getItemDef("SunSword"));
		inventory.addItemInstance(ItemDefMgr.getItemDef("ScrollSword"));
		inventory.addItemInstance(ItemDefMgr.getItemDef("LightElmBow"));
		inventory.addItemInstance(ItemDefMgr.getItemDef("LightAshBow"));
		inventory.addItemInstance(ItemDefMgr.getItemDef("LightCrossbow"));
		inventory.addItemInstance(ItemDefMgr.getItemDef("LightBlunderbuss"));
		inventory.addItemInstance(ItemDefMgr.getItemDef("HeaterShield"));
		inventory.addItemInstance(ItemDefMgr.getItemDef("WarShield"));
		inventory.addItemInstance(ItemDefMgr.getItemDef("FineNickel"));
		inventory.addItemInstance(ItemDefMgr.getItemDef("QualityMetalPauldrons"));
		inventory.addItemInstance(ItemDefMgr.getItemDef("NickelWarHelm"));
		inventory.addItemInstance(ItemDefMgr.getItemDef("ElvenBow"));
		inventory.addItemInstance(ItemDefMgr.getItemDef("Rune1"));
		inventory.addItemInstance(ItemDefMgr.getItemDef("Rune2"));
		inventory.addItemInstance(ItemDefMgr.getItemDef("Rune3"));
		inventory.addItemInstance(ItemDefMgr.getItemDef("Rune4"));
		inventory.addItemInstance(ItemDefMgr.getItemDef("Rune5"));
		inventory.addItemInstance(ItemDefMgr.getItemDef("Rune6"));
		inventory.addItemInstance(ItemDefMgr.getItemDef("HorseDeed"));
		inventory.addItemInstance(ItemDefMgr.getItemDef("PteroDeed"));
		inventory.addItemInstance(ItemDefMgr.getItemDef("LegendRavensword"));
		// Each loop adds single instances: 3 fire gems, 5 health potions and 5 gems.
		for (int i=0; i < 3; i++) {
			inventory.addItemInstance(ItemDefMgr.getItemDef("FireGem"));
		}
		for (int i=0; i < 5; i++) {
			inventory.addItemInstance(ItemDefMgr.getItemDef("HealthPotion"));
		}
		for (int i=0; i < 5; i++) {
			inventory.addItemInstance(ItemDefMgr.getItemDef("Gem1"));
		}
		
		equipItem(inventory.findItembyId("IronLongsword"));
		equipItem(inventory.findItembyId("Rune3"));
		equipItem(inventory.findItembyId("FineNickel"));
		equipItem(inventory.findItembyId("QualityMetalPauldrons"));
		equipItem(inventory.findItembyId("WarShield"));

		string idStr = null;
		
		// Grants the location achievement for every location def in the "world" group.
		List<LocationDef> locList = LocationDefMgr.getLocationDefsByGroupId("world");
		foreach (LocationDef locDef in locList) {
			idStr = AchievementMgr.getAchievementUniqueId(AchievementMgr.AchType.LOCATION,locDef.id);
			achievementMgr.ensureAchievement(idStr);
		}
		
		// addQuest must come before getQuestInstance, which would otherwise find no instance to
		// add steps to.
		questMgr.addQuest("Main");
		QuestInstance mainQuestInst = questMgr.getQuestInstance("Main");
		mainQuestInst.addActiveStep("FindPerdis");
		mainQuestInst.addActiveStep("GreetPerdis");
		mainQuestInst.addActiveStep("GetReady");
		mainQuestInst.addActiveStep("FindLamil");
		questMgr.addQuest("TroubleInAven");
		questMgr.addQuest("RebeccaAndSon");
		questMgr.addQuest("FindMarissa");
		questMgr.addQuest("Carrowen1");
		questMgr.addQuest("Carrowen2");
		questMgr.addQuest("Carrowen3");
		questMgr.addQuest("Pellemon1");
		questMgr.addQuest("Pellemon2");
		questMgr.addQuest("Pellemon3");
	}
	
	public void setHungerLevel(int h) {
		hunger = h;
	}

	protected void updateHunger() {
		// Eats one food item once hunger reaches one below the hungry level, which is 4 with the
		// default 5, so food is used before any penalty applies. For example, hunger 6 and food
		// power 3 leaves 3. Power larger than hunger takes the value below zero.
		if (hunger >= hungerLevelHungry - 1) {
			ItemInstance item = inventory.findItemByType(ItemDef.ItemType.FOOD);
			if (item != null) {
				inventory.consumeItemInstance(item);
				hunger -= (int) item.def.power;
				GameEventLog.instance.onGameEvent("Eat: " + item.def.name);
			}
		}
		// onGameTick increments tickCount before this call, so hunger rises on ticks 30, 60 and so
		// on. At 10 it is held at 10 and the starving message repeats every 30 ticks. From 5 to 9
		// the hungry message shows instead.
		if (tickCount % 30 == 0) {
			hunger++;
			if (hunger >= hungerLevelStarving) {
				hunger = hungerLevelStarving;
				GameEventLog.instance.onGameEvent("You are starving.\n(Regeneration -90%)");
			} else if (hunger >= hungerLevelHungry) {
				GameEventLog.instance.onGameEvent("You are hungry.\n(Regeneration -50%)");
			}
		}
	}	

	public override void onUpdate() {
		// Advances the combat state first, so the sheathe logic below sees this frame's state.
		updateCombatState();
	
		// A cancel-auto-move object within 0.7 units ahead, cast from 1 unit up, stops auto-run.
		if ( Physics.Raycast (myTransform.position + Vector3.up, myTransform.forward, out hitInfo, 0.7f, MyGameMgr.layerMaskCancelAutoMove) ) {
			clearAutoMove();
		}
		
		// Extends the sheathe deadline while activity continues: 1 s after any attack in the last
		// 10 s, 2 s while blocking, parrying or holding attack, and 1 s while a target is set.
		// Once none applies, weapons sheathe when the last deadline passes.
		if ( getTimeSinceLastAttack() < 10) {
			timeSheatheWeapons = Time.time + 1f;
		} else if (combatState == CombatState.BLOCK || combatState == CombatState.PARRY) {
			timeSheatheWeapons = Time.time + 2f;
		} else if (attackBtnState == SimpleButton.ButtonState.BTN_ACTIVATED) {
			timeSheatheWeapons = Time.time + 2f;
		} else if (actorTarget != null) {
			timeSheatheWeapons = Time.time + 1f;
		}
		
		// Cut scenes leave the sheathed flag as it was.
		if ( !CutScene.cutSceneIsRunning ) {
			if (Time.time > timeSheatheWeapons) {
				sheathedWeapons = true;
			} else {
				sheathedWeapons = false;
			}
		}
	}
	
	public override void onGameTick() {
		// Dead players get no tick upkeep, so tick count, hunger, regeneration and effects all
		// stop.
		if (hasDied) {
			return;
		}
		tickCount++;
		updateHunger();
	
		// Moving while encumbered costs 15% of max mana per tick. For example, max 80 gives −12.
		if ( isEncumbered () && moveStateBase != MoveState.IDLE) {
			applyManaChange((int)(-.15f * getMaxMana()), null);
		}
		
		// While sneaking, detection is rolled at most once every 2 s. A detection ends sneaking at
		// once, and a pass schedules the next roll.
		if (isSneaking && Time.time > timeNextSneakCheck) {
			GameActor reason = checkDetected();
			if (reason != null) {
				isSneaking = false;
			} else {
				timeNextSneakCheck = Time.time + 2f;
			}
		}
		
		if (!isDead()) {
			gameEffectMgr.onGameTick();
		}
		// Out of combat, mana regenerates by 0.25 and health by 0.03 per tick, scaled by hunger
		// (half when hungry, a tenth when starving). In combat, only idle stances regain 0.2 mana,
		// and only 2 s after the last attack.
		if (!isInCombat()) {
			regenMana(0.25f * getHungerRegenerationFactor());
			regenHealth(0.03f * getHungerRegenerationFactor());
		} else if (combatState == CombatState.MELEE_IDLE || combatState == CombatState.BOW_IDLE || 
			combatState == CombatState.CROSSBOW_IDLE || combatState == CombatState.GUN_IDLE) {
			// regen some mana when idle
			if (getTimeSinceLastAttack() > 2f) {
				regenMana(0.2f * getHungerRegenerationFactor());
			}
		}
	}
	
	public float getHungerRegenerationFactor() {
		if (hunger >= hungerLevelStarving) {
			return 0.1f;
		}
		if (hunger >= hungerLevelHungry) {
			return 0.5f;
		}
		return 1f;
	}
	
	public GameActor checkDetected() {
		// Each NPC within 15 units gets one roll, and the first one that succeeds is returned as
		// the detector. The counters decide whether a clean pass trains stealth.
		nearbyEnemies = 0;
		nearbyFriendly = 0;
		nearbyMaxLevel = 0;
		Collider[] tObjectsWithinRadius = Physics.OverlapSphere(myTransform.position, this.maxDetectHiddenRange, MyGameMgr.layerMaskNpc);
		for (int i=0; i < tObjectsWithinRadius.Length; i++ ) {
			if (tObjectsWithinRadius[i].gameObject.layer == MyGameMgr.LAYER_FRIENDLY) { //friendly
				nearbyFriendly++;
			} else if (tObjectsWithinRadius[i].gameObject.layer == MyGameMgr.LAYER_ENEMY) { //enemy
				nearbyEnemies++;
			}
			
			// Assumes each collider on the NPC layers has a GameActor on the same object.
			GameActor ga = tObjectsWithinRadius[i].gameObject.GetComponent<GameActor>();
			Vector3 vToPlayer = myTransform.position - ga.myTransform.position;
			float distPlayer = vToPlayer.magnitude;
			//most important single factor, you can hide from enemies if they aren't looking at you
			float dot = Vector3.Dot(vToPlayer.normalized, ga.myTransform.forward);
			// Example: stealth 30 with the player at level 5 and the NPC at 3 gives 20 + 30 + 10 =
			// 60, clamped to 0..100. At 2 units away, −15 gives 45. If the NPC faces the player
			// (dot > 0), −50 gives −5, which clamps to 5. Beyond 5 units the distance term adds
			// chance instead.
			float sneakChance = 20 + attMgr.getAttributeValue(Attribute.AttributeId.STEALTH);
			int levelDif = level - ga.level;
			sneakChance += levelDif * 5;
			sneakChance = Mathf.Clamp(sneakChance, 0, 100);
			//if within 5 meters, decrease sneak chance
			sneakChance -= (5 - distPlayer) * 5f;
			if (dot > 0) {
				sneakChance -= 50;
			}
			sneakChance = Mathf.Clamp(sneakChance, 5,95);
			print("Sneak chance: " + sneakChance);
			// Integer Random.Range(0,100) yields 0-99, and a roll above the chance means detected.
			// At chance 95 only 96-99 detect (4%). At the minimum of 5, 94 of 100 rolls detect.
			if (Random.Range(0,100) > sneakChance) {
				return ga;
			} else {
				if (ga.level > nearbyMaxLevel) {
					nearbyMaxLevel = ga.level;
				}
			}
		}
		
		// Getting past everyone nearby trains stealth against the highest level passed. Since any
		// failed roll returns early, that covers every NPC counted.
		if ( nearbyEnemies > 0 || nearbyFriendly > 0) {
			onSkillSuccess(Attribute.AttributeId.STEALTH, nearbyMaxLevel);
		}
		
		return null;
	}

	public override void onFrame() {
		if (hasDied) {
			clearAutoMove();
		}
		if (isSwimming || isRiding) {
			isSneaking = false;
		}
		
		// Rebuilds moveDir from input first, so doMovement at the end of the frame uses this
		// frame's stick.
		updateVirtualStick();
		// On touch devices the attack button also blocks. Holding it more than 0.1 s after the
		// last activation in melee idle raises a shield (block) or the weapon (parry), and
		// exhausted players stay idle.
		if (InputHandler.inputMode == InputHandler.InputMode.TOUCH || 
			InputHandler.inputMode == InputHandler.InputMode.TOUCH_SIMULATE) {
			// touch device, combat with buttons
			if (combatState == CombatState.MELEE_IDLE) {
				if (attackBtnState == SimpleButton.ButtonState.BTN_ACTIVATED && Time.time - timeLastAttackActivated > 0.1f) {
					if (isExhausted()) {
						// do nothing
					} else if (hasShieldEquipped()) {
						setCombatState(CombatState.BLOCK);
					} else if (hasMeleeWeaponEquipped()) {
						setCombatState(CombatState.PARRY);
					}
				}
			} else if (combatState == CombatState.BLOCK) {
				if (isExhausted()) {
					setCombatState(CombatState.MELEE_IDLE);
				} else if (attackBtnState == SimpleButton.ButtonState.BTN_ACTIVATED && hasShieldEquipped()) {
					// do nothing
				} else {
					// Releasing within 0.2 s of the activation turns the guard into a swing. For
					// example, press at 0, guard from 0.1, release at 0.15 attacks. A release at
					// 0.5 just lowers the guard.
					if (Time.time - timeLastAttackActivated < 0.2f) {
						setCombatState(CombatState.MELEE);
						doMeleeAttack();
					} else {
						setCombatState(CombatState.MELEE_IDLE);
					}
				}
			} else if (combatState == CombatState.PARRY) {
				if (isExhausted()) {
					MyGameMgr.getInstance().showMessage("You cannot block when exhausted.");
					setCombatState(CombatState.MELEE_IDLE);
				} else if (attackBtnState == SimpleButton.ButtonState.BTN_ACTIVATED && hasMeleeWeaponEquipped()) {
					// do nothing
				} else {
					if (Time.time - timeLastAttackActivated < 0.2f) {
						setCombatState(CombatState.MELEE);
						doMeleeAttack();
					} else {
						setCombatState(CombatState.MELEE_IDLE);
					}
				}
			}
		} else {
			// keyboard device, combat with buttons held
			if (combatState == CombatState.MELEE_IDLE) {
				// With keyboard input a separate block button drives block and parry. Releasing it
				// always returns to idle, with no tap-to-attack rule.
				if (blockButtonState == SimpleButton.ButtonState.BTN_ACTIVATED) {
					if (isExhausted()) {
						// do nothing
					} else if (hasShieldEquipped()) {
						setCombatState(CombatState.BLOCK);
					} else if (hasMeleeWeaponEquipped()) {
						setCombatState(CombatState.PARRY);
					}
				}
			} else if (combatState == CombatState.BLOCK) {
				if (isExhausted()) {
					setCombatState(CombatState.MELEE_IDLE);
				} else if (blockButtonState == SimpleButton.ButtonState.BTN_ACTIVATED && hasShieldEquipped()) {
					// do nothing
				} else {
					setCombatState(CombatState.MELEE_IDLE);
				}
			} else if (combatState == CombatState.PARRY) {
				if (isExhausted()) {
					MyGameMgr.getInstance().showMessage("You cannot parry when exhausted.");
					setCombatState(CombatState.MELEE_IDLE);
				} else if (blockButtonState == SimpleButton.ButtonState.BTN_ACTIVATED && hasMeleeWeaponEquipped()) {
					// do nothing
				} else {
					setCombatState(CombatState.MELEE_IDLE);
				}
			}
		}
		
		// Climbing needs a climbable contact (canClimbHere from OnControllerColliderHit) and a
		// surface 0.6 ahead at 0.4 height that faces the player. normal·forward must be −0.8 or
		// less, which is within about 37° of head-on.
		if (canClimbHere) {
			if (Physics.Raycast (myTransform.position + (Vector3.up * 0.4f), myTransform.forward, out hitInfo, 0.6f, climbMask) ) {
				if (Vector3.Dot(hitInfo.normal, myTransform.forward) > -0.8f) {
					isClimbing = false;					
				} else {
					// Stores the inverted wall normal, which points into the wall.
					// updateVirtualStick builds the climb direction from it.
					climbNormal = -hitInfo.normal;
					isClimbing = true;
				}
			} else {
				isClimbing = false;
			}
		}
		
		// Zeroing the source makes each swipe count once. Controllers register a turn from 0.1,
		// other input from 1.
		turnAggregate = swipeLook.xaggregate;
		swipeLook.xaggregate = 0;
		if (InputHandler.inputMode == InputHandler.InputMode.CONTROLLER) {
			if (Mathf.Abs(turnAggregate) >= 0.1f) {
				isTurning = true;
			} else {
				isTurning = false;
			}
		} else {
			if (Mathf.Abs(turnAggregate) >= 1d) {
				isTurning = true;
			} else {
				isTurning = false;
			}
		}
		// Runs after the climbing and turning flags are set, so movement uses them this frame.
		doMovement();

		// Frame effects run only while alive, as the tick effects do.
		if (!isDead()) {
			gameEffectMgr.onFrame();
		}
	}
	
	public override void setGameEffectRidable(GameEffectRidable ridable) {
		// Stores the ridable effect whose id onGameSave writes, then switches to the ride camera.
		this.effectRidable = ridable;
		CameraMgr.instance.cameraModeId = CameraMgr.Mode.Ride;
	}
	
	public override void onEquipmentChanged() {
		// Equipment changes choose the matching movement animation group.
		updateAnimMoveGroup();
	}

	public SwipeLook getSwipeLook() {
		return this.swipeLook;
	}
	
	public override void onDeath() {
		// Clears movement modes and returns to the third-person camera before the death sequence
		// plays.
		isSneaking = false;
		isSwimming = false;
		isClimbing = false;
		clearAutoMove();
		CameraMgr.instance.cameraModeId = CameraMgr.Mode.Third;
		base.StartCoroutine(runDeath());
	}
	
	private IEnumerator runDeath() {
		// play death animation
		SoundPoolMgr.instance.getSoundPoolCombatSource(gameModel.combatSourcePoolId).playPoolClip(gameObject,SoundPoolCombatSource.EventId.DIE);
		// The death animation and sound start together. The GUI is hidden right away and the
		// target dropped.
		gameModel.queueAnimation(GameModel.ANIM_DEATH);
		clearTarget();
		SimpleGUI.instance.hideAllElements();
		// The game-over GUI appears 2 s after the death animation starts.
		yield return new WaitForSeconds(2.0f);
		SimpleGUI.instance.showElementsWithTag(MyGameMgr.TAG_GUI_GAME_OVER);
	}

	public void updateGuiIcons(bool updateVisibilityNow) {
		// true refreshes the attack and magic buttons from the equipped items. The action panel
		// slots are refreshed either way.
		if (updateVisibilityNow) {
			ItemInstance item;
			item = instance.inventory.getEquippedItem(Inventory.EquipSlot.PRIMARY);
			if (item != null) {
				MyGameMgr.gameIconMgr.configure(attackButton, item.def.getIconId());
				attackButton.show(true);
			}
			
			// With a melee weapon the attack button doesn't steer the camera (block and parry turn
			// this on while held). With any other weapon it does.
			if (hasMeleeWeaponEquipped()) {
				attackBtnSwipeLook.setEnableLook(false);
			} else {
				attackBtnSwipeLook.setEnableLook(true);
			}
			
			item = instance.inventory.getEquippedItem(Inventory.EquipSlot.SPELL);
			if (item != null) {
				MyGameMgr.gameIconMgr.configure(magicButton, item.def.getIconId());
				magicButton.show(true);
			}
		}
		
		// Each action slot keeps an item id in elemData2. Slots whose item is no longer in the
		// inventory get icon 0 and an empty id.
		for (int i=0; i < actionPanel.actionButtons.Length; i++) {
			itemScratch = inventory.findItembyId(actionPanel.actionButtons[i].elemData2);
			if (itemScratch != null) {
				MyGameMgr.gameIconMgr.configure(actionPanel.actionButtons[i],itemScratch.def.getIconId());
			} else {
				MyGameMgr.gameIconMgr.configure(actionPanel.actionButtons[i],0);
				actionPanel.actionButtons[i].elemData2 = string.Empty;
			}
		}
	}
	
	public void onSkillIncreased(Attribute.AttributeId attId) {
		// Shows value + 10 over cap + 10. For example, value 25 at cap 40 prints 35 / 50.
		GameEventLog.instance.onGameEvent("Skill Increased: " + Attribute.attInfo[attId].name + 
			"\n" + (attMgr.getAttributeValueInt(attId) + 10) + 
			" / " + (MyGameMgr.getMaxSkillLevel(level) + 10));
	}

	public void unsheatheWeapons() {
		// Drawing weapons resets the attack timer and counts as an attack, so onUpdate keeps them
		// drawn.
		if (sheathedWeapons) {
			timerAttack.reset();
			sheathedWeapons = false;
			recordAttackTime();
		}
	}
	
	public void onActionBlock(SimpleButton.ButtonState btnState) {
		this.blockButtonState = btnState;
	}
		
	public void onActionAttack(SimpleButton.ButtonState btnState) {
		// With a melee weapon a target is picked before anything else. A press on sheathed weapons
		// only draws them and never attacks.
		clearAutoMove();
		attackBtnState = btnState;
		
		if (hasMeleeWeaponEquipped()) {
			findTarget();
		}
		
		if (sheathedWeapons) {
			unsheatheWeapons();
			return;
		}
		
		onAttack();
	}
		
	protected void findTarget() {
		// Keeps an existing target. Only an empty target slot triggers a search.
		if (actorTarget != null) {
			return;
		}
		
		float distNearest = 9999f;
		GameActor target = null;
		// The 3-unit sphere centred 2 units ahead covers from 1 unit behind to 5 units in front of
		// the player.
		Collider[] tObjectsWithinRadius = Physics.OverlapSphere(this.myTransform.position + (this.myTransform.forward * 2f), 
			3.0f, MyGameMgr.layerMaskNpc);
		for (int i=0; i < tObjectsWithinRadius.Length; i++ ) {
			if (isPositionInView(tObjectsWithinRadius[i].transform.position, 0.1f)) { 
				if (getWeaponEffectLayerList().containsLayer(tObjectsWithinRadius[i].gameObject.layer)) {
	
					// Measures to the nearest point on the collider's bounds, so large actors are
					// judged by their edge and not their centre.
					float distTest = Vector3.Distance(tObjectsWithinRadius[i].ClosestPointOnBounds(myTransform.position), myTransform.position);
					if (distTest < distNearest) {
						distNearest = distTest;
						target = tObjectsWithinRadius[i].GetComponent<GameActor>();
					}
				}
			}
		}
		
		if (target != null) {
			setTarget(target);
		}
	}

	public void onActionMagic(SimpleButton.ButtonState btnState) {
		// Records attack time even when onMagic casts nothing, which keeps weapons out.
		clearAutoMove();
		magicBtnState = btnState;
		onMagic();
		recordAttackTime();
	}
	
	public override void onAction(string sData1, string sData2, int nData, float fData) {
		if (sData1 == "Jump") {
			// A jump is allowed within 0.1 s of the last grounded moment or while climbing, and at
			// most once every 0.5 s.
			if (Time.time - timeLastGrounded < 0.1f || isClimbing) {
				if (Time.time - 0.5f > timeLastJump) {
					timeLastJump = Time.time;
					bool isRoll = false;
					if (!isRiding) {
						// On foot, moving within about 25° of straight right or left (dot > 0.9)
						// rolls instead of jumping. A roll only queues an animation and adds no
						// jump velocity.
						if ( Vector3.Dot(lastMoveDir.normalized, myTransform.right) > 0.9f ) {
							isRoll = true;
							gameModel.queueAnimation(GameModel.ANIM_ROLL_RIGHT, 0.3f);
						} else if ( Vector3.Dot(lastMoveDir.normalized, -myTransform.right) > 0.9f ) {
							isRoll = true;
							gameModel.queueAnimation(GameModel.ANIM_ROLL_LEFT, 0.3f);
						} else {
							gameModel.queueAnimation(GameModel.ANIM_JUMP, 0.3f);
						}
					}
					if ( !isRoll ) {
						startJump(moveDir * speed);
					}
				}
			}
		} else if (sData1 == "Link") {
			// Link toggles an action-panel item. Equippable types equip, or unequip if that exact
			// item is already in its slot. Other items with use effects are used.
			if (MyGameMgr.getInstance().isGamePaused()) {
				return;
			}
			if (isDead()) {
				return;
			}
			
			string itemId = sData2;
			ItemDef def = ItemDefMgr.getItemDef(itemId);
			if (def == null) {
				return;
			}
			
			// An item's type picks its slot. NONE marks items that aren't equipped.
			Inventory.EquipSlot slot = ItemDefMgr.getEquipSlotFromItemType(def.type);
			if (slot != Inventory.EquipSlot.NONE) {
				ItemInstance item = inventory.getEquippedItem(slot);
				if (item != null && item.def.id == itemId) {
					inventory.unequip(slot);
					updateGuiIcons(true);
					return;
				}
	
				ItemInstance itemNew = inventory.findItembyId(itemId);
				if (itemNew != null) {
					equipItem(itemNew);
				}
				
				updateGuiIcons(true);
			} else if (def.hasUseEffects()) {
				ItemInstance item = inventory.findItembyId(def.id);
				if (item != null) {
					foreach (UseEffect ue in def.useEffects) {
						createEffect(ue.effectId,ue.effectLevel);
					}
					// Items whose charges is −1 keep their instance after use. All others are
					// consumed.
					if (item.def.charges != -1) {
						inventory.consumeItemInstance(item);
					}
				}
			}
		}
	}
	
	public override void onSkillSuccess(Attribute.AttributeId attId, int successTargetLevel) {
		// Progress per success is 1 plus 0.1 per level the target stands above the player. Target
		// 8 against player 5 gives 1.3, and target 2 gives 0.7. Ten levels below gives 0.
		bool levelUp = attMgr.getAttribute(attId).earnProgress(1 + (successTargetLevel - level) * 0.1f);
		if (levelUp) { 
			onSkillIncreased(attId);
		}
	}

	protected override void updateCombatState() {
		// In melee the player is rooted (speed scale 0) until the animation's finishTime, except
		// when riding. 0.05 s later the state drops back to idle.
		if (combatState == CombatState.MELEE) {
			if (lastAttackAnimConfig != null) {
				if (hasTimeElapsedSinceAttack(lastAttackAnimConfig.finishTime)) {
					setMoveSpeedScale(1.0f);
				} else {
					if ( isRiding ) {
						setMoveSpeedScale(1.0f);
					} else {
						setMoveSpeedScale(0f);
					}
				}
				if (hasTimeElapsedSinceAttack(lastAttackAnimConfig.finishTime + 0.05f)) {
					setCombatState(CombatState.MELEE_IDLE);
				}
			}
		} else if (combatState == CombatState.BOW_IDLE) {
			// Idle ranged states reset zoom and start a new attack while the button is held. Shoot
			// states return to idle after fixed times: bow 1.4 s, crossbow 1 s, magic release 1.6
			// s, gun 1.4 s.
			zoomOut();
			if (attackBtnState == SimpleButton.ButtonState.BTN_ACTIVATED) {
				doBowAttack();
			}
		} else if (combatState == CombatState.BOW_SHOOT) {
			if (isCombatStateTimeElapsed(1.4f)) {
				setCombatState(CombatState.BOW_IDLE);
			}		
		} else if (combatState == CombatState.CROSSBOW_IDLE) {
			zoomOut();
			if (attackBtnState == SimpleButton.ButtonState.BTN_ACTIVATED) {
				doCrossbowAttack();
			}
		} else if (combatState == CombatState.CROSSBOW_SHOOT) {
			if (isCombatStateTimeElapsed(1f)) {
				setCombatState(CombatState.CROSSBOW_IDLE);
			}
		} else if (combatState == CombatState.MAGIC_HOLD) {
			// Magic hold ends when attackBtnState goes inactive, not when magicBtnState does.
			if (attackBtnState == SimpleButton.ButtonState.BTN_INACTIVE) {
				setCombatState(CombatState.MAGIC_IDLE);
			}
		} else if (combatState == CombatState.MAGIC_RELEASE) {
			if (isCombatStateTimeElapsed(1.6f)) {
				setCombatState(CombatState.MAGIC_IDLE);
			}
		} else if (combatState == CombatState.GUN_SHOOT) {
			if (isCombatStateTimeElapsed(1.4f)) {
				setCombatState(CombatState.GUN_IDLE);
			}
		} else if (combatState == CombatState.GUN_AIM) {
			if (attackBtnState == SimpleButton.ButtonState.BTN_INACTIVE) {
				setCombatState(CombatState.GUN_IDLE);
			}
		} else if (combatState == CombatState.GUN_IDLE) {
			if (attackBtnState == SimpleButton.ButtonState.BTN_ACTIVATED) {
				doGunAttack();
			}
			zoomOut();
		}
	}

	public bool checkWillHitValidActor(ActorWeapon weapon) {
		int hitCount = 0;
		GameActor gaHit = null;
		int layerMask = getWeaponEffectLayerList().layerMask;
		Vector3 vProjOrigin = Vector3.zero;
		Vector3 vProjDir = Vector3.zero;
		
		if ( isPlayer() ) {
			vProjDir = myTransform.forward;
			vProjOrigin = myTransform.position + Vector3.up;
		} else {
			vProjDir = myTransform.forward;
			vProjOrigin = myTransform.position + Vector3.up;
		}
		
		// Sphere cast of radius 0.4 along forward from 1 unit up, reaching 100 units. Only hits
		// within maxAttackRange, measured to the collider bounds, are kept.
		hitInfoArray = Physics.SphereCastAll(vProjOrigin, 0.4f, vProjDir, 100, layerMask);
		for (int i=0;i < hitInfoArray.Length;i++) {
			float dist = Vector3.Distance(myTransform.position,hitInfoArray[i].collider.ClosestPointOnBounds(myTransform.position));
			if ( dist <= maxAttackRange) {
				// The current target is stored under key 0 and other hits under their distance.
				if (isPlayer() && instance.isMyTarget(hitInfoArray[i].collider.gameObject)) {
					hitList[0f] = hitInfoArray[i].collider.gameObject;
				} else {
					hitList[dist] = hitInfoArray[i].collider.gameObject;
				}
			}
		}
		
		// Counts objects on effect layers whose root has a GameActor that accepts the weapon
		// through verifyHit. Any single one makes the result true.
		foreach (GameObject obj in hitList.Values) {
			if (getWeaponEffectLayerList().containsLayer(obj.layer)) {
				gaHit = obj.transform.root.gameObject.GetComponent<GameActor>();
				if (gaHit != null && gaHit.verifyHit(weapon)) {
					hitCount++;
				} else {
					continue;
				}
			}
		}
		
		// Empties the shared list so the next call starts fresh.
		hitList.Clear();
		
		if ( hitCount > 0) { 
			return true;
		} 
		
		return false;
	}
	
	protected void doMeleeAttack() {
		// The attack timer gates every swing. A press inside the interval is ignored.
		if ( !timerAttack.isReady() )  {
			return;
		}

		if (attackBtnState == SimpleButton.ButtonState.BTN_ACTIVATED) {
			timeLastAttackActivated = Time.time;
		}
		
		// No new swing starts until the previous animation reaches finishTime, so quick presses
		// don't cut a swing short.
		if ( lastAttackAnimConfig != null && !hasTimeElapsedSinceAttack(lastAttackAnimConfig.finishTime) ) {
			return;
		}

		// Cost is 2 × weight / 16, so a weapon of weight 24 costs 3 before getManaCost adjusts it.
		// If the cost can't be paid, mana drops to 0 and the swing still happens.
		float manaCost = 2f * currentWeapon.getItemDefWeapon().weight / 16;
		if ( !payManaCost(getManaCost(manaCost,false)) ) {
			setCurrentMana(0);
		}
		
		// Riding uses the ride attack group. On foot, queueChain picks the next animation in the
		// combo chain and returns its config.
		if ( isRiding ) {
			lastAttackAnimConfig = gameModel.getModelDef().getGroupChain(GameModel.ANIM_GROUP_RIDE_ATTACK).getNextAnim();
			lastAttackAnimConfig.configure(gameModel.getModelAnimation(),
				GameModel.DEFAULT_ATTACK_LAYER, WrapMode.Once);
			lastAttackAnimState = gameModel.queueAnimation(lastAttackAnimConfig.name);
		} else {
			lastAttackAnimState = gameModel.queueChain(out lastAttackAnimConfig);
		}

		// A reset animation is queued to start at finishTime with a 0.3 s blend, which returns the
		// arms to rest.
		if (lastAttackAnimConfig.resetAnim != null) {
			gameModel.configureAnim(lastAttackAnimConfig.resetAnim, GameModel.DEFAULT_ATTACK_LAYER, WrapMode.Once);
			gameModel.queueAnimationDelayed(lastAttackAnimConfig.resetAnim, 0.3f, lastAttackAnimConfig.finishTime);
		}
		animTrack.init(lastAttackAnimConfig);

		setCombatState(CombatState.MELEE);
		startMeleeAttack(lastAttackAnimConfig.releaseTime);
		
		faceTargetPos();
		// Exhausted swings lock the attack timer for finishTime + 1 s. For example, a 0.8 s
		// animation locks it for 1.8 s.
		if (isExhausted() && lastAttackAnimConfig != null) {
			timerAttack.resetWithInterval(lastAttackAnimConfig.finishTime + 1f);
		}
	}
	
	protected void doBowAttack() {
		if ( !timerAttack.isReady() )  {
			return;
		}
		
		// The weapon is readied before aimBow starts drawing.
		setCombatState(CombatState.BOW_AIM);
		currentWeapon.onReady();
		StartCoroutine(aimBow());
	}
	
	protected void doCrossbowAttack() {
		if ( !timerAttack.isReady() )  {
			return;
		}
		
		setCombatState(CombatState.CROSSBOW_AIM);
		currentWeapon.onReady();
		StartCoroutine(aimCrossbow());
		// Zooms toward the weapon's zoomFOV. The cast requires the current weapon to be an
		// ActorWeaponRange.
		float zoomTarget = ((ActorWeaponRange) currentWeapon).zoomFOV;
		StartCoroutine(zoomIn(zoomTarget));
	}
	
	protected void doGunAttack() {
		if ( !timerAttack.isReady() )  {
			return;
		}
		
		setCombatState(CombatState.GUN_AIM);
	}
	
	public override void onAttack() {
		// In melee idle a press records the activation time that the block tap window uses, and
		// only a release swings. On touch devices, holding the button instead leads to block or
		// parry.
		if ( combatState == CombatState.MELEE_IDLE ) {
			timeLastAttackActivated = Time.time;
			if (attackBtnState == SimpleButton.ButtonState.BTN_RELEASED) {
				doMeleeAttack();
			}
		} else if ( combatState == CombatState.MELEE) {
			// During a swing, any active or released button queues the next swing. doMeleeAttack
			// itself waits for finishTime.
			if (attackBtnState != SimpleButton.ButtonState.BTN_INACTIVE) {
				doMeleeAttack();
			}
		} else if ( combatState == CombatState.BOW_IDLE ) {
			if (attackBtnState == SimpleButton.ButtonState.BTN_ACTIVATED) {
				doBowAttack();
			}
		} else if ( combatState == CombatState.CROSSBOW_IDLE ) {
			if (attackBtnState == SimpleButton.ButtonState.BTN_ACTIVATED) {
				doCrossbowAttack();
			}
		} else if ( combatState == CombatState.GUN_IDLE ) {
			if (attackBtnState == SimpleButton.ButtonState.BTN_ACTIVATED) {
				doGunAttack();
			}
		} else if ( combatState == CombatState.GUN_AIM) {
			// Releasing the gun fires: the animation plays, zoom resets, and startRangedAttack is
			// invoked by name after releaseTime.
			if (attackBtnState == SimpleButton.ButtonState.BTN_RELEASED) {
				recordAttackTime();
				lastAttackAnimConfig = gameModel.getModelDef().getGroup(ItemDefWeapon.ANIM_GROUP_GUN).getNextAnim();
				lastAttackAnimConfig.configure(gameModel.getModelAnimation(),GameModel.DEFAULT_ATTACK_LAYER, WrapMode.Once);
				gameModel.queueAnimation(lastAttackAnimConfig.name);
				
				setCombatState(CombatState.GUN_SHOOT);
				zoomOut();
				Invoke("startRangedAttack",lastAttackAnimConfig.releaseTime);
			}
		} else if ( combatState == CombatState.MAGIC_IDLE ) {
			// A press in magic idle enters hold once the attack timer is ready.
			if ( attackBtnState == SimpleButton.ButtonState.BTN_ACTIVATED && timerAttack.isReady()) {
				setCombatState(CombatState.MAGIC_HOLD);
				faceTargetPos();
				currentWeapon.onReady();
			}
		} else if ( combatState == CombatState.MAGIC_HOLD ) {
			if ( attackBtnState == SimpleButton.ButtonState.BTN_RELEASED) {
				recordAttackTime();
				lastAttackAnimConfig = gameModel.getModelDef().getGroup(ItemDefWeapon.ANIM_GROUP_MAGIC).getNextAnim();
				lastAttackAnimConfig.configure(gameModel.getModelAnimation(),GameModel.DEFAULT_ATTACK_LAYER, WrapMode.Once);
				lastAttackAnimState = gameModel.queueAnimation(lastAttackAnimConfig.name);
				faceTargetPos();
				
				setCombatState(CombatState.MAGIC_RELEASE);
				zoomOut();
				// Movement stays locked for the cast animation, and the projectile leaves at
				// releaseTime.
				timerMove.resetWithInterval(lastAttackAnimConfig.finishTime);
				Invoke("startRangedAttack",lastAttackAnimConfig.releaseTime);
			}
		}
		
	}
	
	public void onPowerAttack(GameEffect gameEffect) {
		StartCoroutine(powerAttack(gameEffect));
	}
	
	protected IEnumerator powerAttack(GameEffect gameEffect) {
		recordAttackTime();
		lastAttackAnimConfig = gameModel.getModelDef().getGroup(ItemDefWeapon.ANIM_GROUP_MELEE_SPECIAL).getNextAnim();
		// Uses the layer one above the default attack layer, so it takes priority over regular
		// swings on that layer.
		lastAttackAnimConfig.configure(gameModel.getModelAnimation(),GameModel.DEFAULT_ATTACK_LAYER + 1, 
			WrapMode.Once);
		lastAttackAnimState = gameModel.queueAnimation(lastAttackAnimConfig.name);
		if (lastAttackAnimConfig.resetAnim != null) {
			gameModel.configureAnim(lastAttackAnimConfig.resetAnim, GameModel.DEFAULT_ATTACK_LAYER, WrapMode.Once);
			gameModel.queueAnimationDelayed(lastAttackAnimConfig.resetAnim, 0.3f, lastAttackAnimConfig.finishTime);
		}
		setCombatState(CombatState.MELEE);
		recordAttackTime();
		startMeleeAttack(lastAttackAnimConfig.releaseTime);
		
		// The bonus window ends 0.3 s after the hit lands. For example, a 0.5 s release time gives
		// now + 0.8 s. powerAttackAttMod is set to 100 at the same time.
		timePowerAttackBonus = Time.time + lastAttackAnimConfig.releaseTime + 0.3f;
		powerAttackAttMod = 100f;
		
		faceTargetPos();
		// Yields once, so the coroutine ends on the next frame. All the work happens before the
		// yield.
		yield return null;
	}
	
	public bool hasRavenswordEquipped() {
		itemScratch = inventory.getEquippedItem(Inventory.EquipSlot.PRIMARY);
		if ( itemScratch != null && itemScratch.def.id == "Ravensword") {
			return true;
		}
		return false;
	}
	
	protected IEnumerator aimBow() {
		// The riding variant of the draw animation is used on a mount.
		string bowAim = GameModel.ANIM_BOW_AIM;
		if (isRiding) {
			bowAim = GameModel.ANIM_BOW_AIM_RIDE;
		}
	
		recordAttackTime(); //drawing back counts as attacking
		
		// Rewinding makes every draw start at its first frame.
		gameModel.animation.Rewind(bowAim);
		gameModel.queueAnimation(bowAim,0.2f);
		float timeWait = gameModel.getAnimationLength(bowAim);
		if ( actorTarget != null) {
			swipeLook.setLookAngleTarget(actorTarget.myTransform.position);
		}
		print("aim wait time: " + timeWait);
		// Waits the full draw length. If the state left BOW_AIM meanwhile (for example back to
		// idle), nothing fires.
		yield return new WaitForSeconds(timeWait);
		if (combatState == CombatState.BOW_AIM) {
			bool done = false;
			
			recordAttackTime(); //still drawing back, so set attack time again;
			// Checks every frame: release fires (startRangedAttack after releaseTime), an inactive
			// button cancels and resets the weapon, and otherwise the player keeps facing the
			// target.
			while (!done) {
				if ( attackBtnState == SimpleButton.ButtonState.BTN_RELEASED ) {
					recordAttackTime();
					if (isRiding) {
						lastAttackAnimConfig = gameModel.getModelDef().getGroup(ItemDefWeapon.ANIM_GROUP_BOW_RIDE).getNextAnim();
					} else {
						lastAttackAnimConfig = gameModel.getModelDef().getGroup(ItemDefWeapon.ANIM_GROUP_BOW).getNextAnim();
					}
					gameModel.configureAnim(lastAttackAnimConfig.name,GameModel.DEFAULT_ATTACK_LAYER, WrapMode.Once);
					lastAttackAnimState = gameModel.queueAnimation(lastAttackAnimConfig.name,0.2f);
					setCombatState(CombatState.BOW_SHOOT);
					faceTargetPos();
					Invoke("startRangedAttack",lastAttackAnimConfig.releaseTime);
					done = true;
				} else if (attackBtnState == SimpleButton.ButtonState.BTN_INACTIVE) {
					setCombatState(CombatState.BOW_IDLE);
					currentWeapon.onReset();
					done = true;
				} else {
					if ( actorTarget != null ) {
						swipeLook.setLookAngleTarget(actorTarget.myTransform.position);
					}
				}
				yield return 0;
			}
		}
	}
	
	protected IEnumerator aimCrossbow() {
		recordAttackTime(); //drawing back counts as attacking
		
		gameModel.animation.Rewind(GameModel.ANIM_CROSSBOW_AIM);
		gameModel.queueAnimation(GameModel.ANIM_CROSSBOW_AIM,0.2f);
		// Unlike the bow, the crossbow waits a fixed 0.3 s instead of the animation length.
		float timeWait = 0.3f;
		if ( actorTarget != null) {
			swipeLook.setLookAngleTarget(actorTarget.myTransform.position);
		}
		print("aim wait time: " + timeWait);
		yield return new WaitForSeconds(timeWait);
		if (combatState == CombatState.CROSSBOW_AIM) {
			bool done = false;
			
			recordAttackTime(); //still drawing back, so set attack time again;
			while (!done) {
				if ( attackBtnState == SimpleButton.ButtonState.BTN_RELEASED ) {
					print("aimCrossbow release attack button");
					recordAttackTime();
					lastAttackAnimConfig = gameModel.getModelDef().getGroup(ItemDefWeapon.ANIM_GROUP_CROSSBOW).getNextAnim();
					gameModel.configureAnim(lastAttackAnimConfig.name,GameModel.DEFAULT_ATTACK_LAYER, WrapMode.Once);
					lastAttackAnimState = gameModel.queueAnimation(lastAttackAnimConfig.name);
					setCombatState(CombatState.CROSSBOW_SHOOT);
					faceTargetPos();
					Invoke("startRangedAttack",lastAttackAnimConfig.releaseTime);
					// One second after the shot, a preloaded weapon is readied again through
					// onReady.
					yield return new WaitForSeconds(1f);
					if (currentWeapon != null) {
						ActorWeaponRangePreloaded weaponPreload = currentWeapon.GetComponent<ActorWeaponRangePreloaded>();
						if (weaponPreload != null) {
							print("aimCrossbow : weaponPreload onReady\t");
							weaponPreload.onReady();
						} else {
							print("aimCrossbow : weaponPreload is null\t");
						}
					} else {
						print("aimCrossbow : current weapon is null\t");
					}
					done = true;
				} else if (attackBtnState == SimpleButton.ButtonState.BTN_INACTIVE) {
					setCombatState(CombatState.CROSSBOW_IDLE);
					currentWeapon.onReset();
					done = true;
				} else {
					if ( actorTarget != null ) {
						swipeLook.setLookAngleTarget(actorTarget.myTransform.position);
					}
				}
				yield return 0;
			}
		}
	}
	
	public void onMagic() {
		// Needs the magic button pressed, an idle combat state and more than 2 s since the last
		// cast.
		if (magicBtnState == SimpleButton.ButtonState.BTN_ACTIVATED && isMagicAttackReady()) {
			ItemInstance item;
			item = inventory.getEquippedItem(Inventory.EquipSlot.SPELL);
			if ( item == null) {
				return;
			}
			
			timeLastMagicAttack = Time.time;
			faceTargetPos();
			StartCoroutine(castMagic(item, actorTarget));
		}
	}
	
	protected IEnumerator castMagic(ItemInstance item, GameActor destActor) {
		string animGroupName = item.def.animGroupName;
		// Items without an animation group use the default magic group.
		if (animGroupName == null) {
			animGroupName = ItemDefWeapon.ANIM_GROUP_MAGIC;
		}
		
		bool isHoldable = false;
		// Groups whose name contains "Hold" loop their animation, and their effects last while the
		// button stays down.
		if (animGroupName.Contains("Hold")) {
			isHoldable = true;
		}
		
		if (!isHoldable) {
			playCombatAnimFromGroupName(animGroupName,GameModel.DEFAULT_ATTACK_LAYER + 2);
		} else {
			lastAttackAnimConfig = gameModel.getModelDef().getGroup(animGroupName).getNextAnim();
			gameModel.configureAnim(lastAttackAnimConfig.name,GameModel.DEFAULT_ATTACK_LAYER + 2, WrapMode.Loop);
			gameModel.queueAnimation(lastAttackAnimConfig.name);
		}
		// For non-hold spells lastAttackAnimConfig was set by playCombatAnimFromGroupName. Effects
		// are created only at releaseTime.
		yield return new WaitForSeconds(lastAttackAnimConfig.releaseTime);
		
		List<GameEffect> listEffects = new List<GameEffect>();
		foreach (UseEffect ue in item.def.useEffects) {
			listEffects.Add(createEffect(ue.effectId,ue.effectLevel));
		}
		
		yield return 0;
		
		if (isHoldable) {
			bool magicReleased = false;
			// The hold ends when the magic button is no longer active or any created effect has
			// expired. Meanwhile the attack timer and magic time are refreshed each frame, which
			// blocks other attacks and casts.
			while (!magicReleased) {
				if (magicBtnState != SimpleButton.ButtonState.BTN_ACTIVATED) {
					print("magic button not activate, timing out magic hold");
					magicReleased = true;
				}
				foreach (GameEffect ge in listEffects) {
					if (!gameEffectMgr.listGameEffects.Contains(ge)) {
						magicReleased = true;
						print("game effect removed, timing out magic hold");
					}
				}
				timeLastMagicAttack = Time.time;
				timerAttack.reset();
				yield return 0;
			}
			// When the hold ends, the animation blends out and any effects still active are
			// removed.
			getGameModel().blendOut(GameModel.ANIM_MAGIC_HOLD);
			foreach (GameEffect ge in listEffects) {
				if (gameEffectMgr.listGameEffects.Contains(ge)) {
					gameEffectMgr.removeGameEffect(ge);
				}
			}
		}
		
	}
	
	protected void playCombatAnimFromGroupName(string animGroupName, int animLayer) {
		// Sets the shared lastAttackAnimConfig, which castMagic reads right after this call.
		lastAttackAnimConfig = gameModel.getModelDef().getGroup(animGroupName).getNextAnim();
		lastAttackAnimConfig.configure(gameModel.getModelAnimation(),animLayer, WrapMode.Once);
		lastAttackAnimState = gameModel.queueAnimation(lastAttackAnimConfig.name);
		if (lastAttackAnimConfig.resetAnim != null) {
			gameModel.configureAnim(lastAttackAnimConfig.resetAnim, GameModel.DEFAULT_ATTACK_LAYER, WrapMode.Once);
			gameModel.queueAnimationDelayed(lastAttackAnimConfig.resetAnim, 0.3f, lastAttackAnimConfig.finishTime);
		}
	}

	protected override void onEnterCombatState(CombatState state) {
		// Parry keeps full speed. Block drops to 0.7 at once.
		float parryScale = 1f;
		if (state == CombatState.NONE) {
			setMoveSpeedScaleDefault();
		} else if (state == CombatState.MAGIC_HOLD) {
			setMoveSpeedScale(0.15f);
		} else if (state == CombatState.MAGIC_IDLE) {
			setMoveSpeedScaleDefault();
		} else if (state == CombatState.BLOCK) {
			// Block and parry both let the attack button steer the camera while held.
			// onLeaveCombatState turns that off again.
			setMoveSpeedScaleImmediate(0.7f);
			attackBtnSwipeLook.setEnableLook(true);
			gameModel.queueAnimation(GameModel.ANIM_BLOCK_READY);
		} else if (state == CombatState.PARRY) {
			setMoveSpeedScaleImmediate(parryScale);
			attackBtnSwipeLook.setEnableLook(true);
			gameModel.queueAnimation(GameModel.ANIM_PARRY_READY);
		} else if (state == CombatState.MELEE_IDLE) {
			setMoveSpeedScaleDefault();
			// Returning to idle restarts the combo chain, so the next swing begins at the first
			// animation.
			gameModel.resetAnimChainGroup();
		} else if (state == CombatState.MELEE) {
			// A swing roots the player except on a mount.
			if (CameraMgr.instance.cameraModeId == CameraMgr.Mode.Ride) {
				setMoveSpeedScale(1f);
			} else {
				setMoveSpeedScale(0f);
			}
		} else if (state == CombatState.MELEE_READY_POWER_ATTACK) {
		} else if (state == CombatState.BOW_IDLE) {
			setMoveSpeedScaleDefault();
			if (currentWeapon.animation != null) {
				currentWeapon.animation.CrossFade(GameModel.ANIM_IDLE);
			}
		} else if (state == CombatState.BOW_AIM) {
			if (isRiding) {
				gameModel.queueAnimation(GameModel.ANIM_BOW_AIM_HOLD_RIDE);
			} else {
				gameModel.queueAnimation(GameModel.ANIM_BOW_AIM_HOLD);
			}
		} else if (state == CombatState.BOW_SHOOT) {
			setMoveSpeedScaleDefault();
		} else if (state == CombatState.CROSSBOW_IDLE) {
			setMoveSpeedScaleDefault();
		} else if (state == CombatState.CROSSBOW_AIM) {
			gameModel.queueAnimation(GameModel.ANIM_CROSSBOW_AIM_HOLD);
		} else if (state == CombatState.CROSSBOW_SHOOT) {
			setMoveSpeedScaleDefault();
		} else if (state == CombatState.GUN_IDLE) {
			setMoveSpeedScaleDefault();
		} else if (state == CombatState.GUN_AIM) {
			// Gun aiming reuses the crossbow aim-hold animation.
			gameModel.queueAnimation(GameModel.ANIM_CROSSBOW_AIM_HOLD);
		} else if (state == CombatState.GUN_SHOOT) {
			setMoveSpeedScaleDefault();
		}
	}
	
	protected override void onLeaveCombatState(CombatState state) {
		// Every held pose entered in onEnterCombatState is blended out here when its state ends.
		if (state == CombatState.BLOCK) {
			attackBtnSwipeLook.setEnableLook(false);
			gameModel.blendOut(GameModel.ANIM_BLOCK_READY);
		} else if (state == CombatState.PARRY) {
			attackBtnSwipeLook.setEnableLook(false);
			gameModel.blendOut(GameModel.ANIM_PARRY_READY);
		} else if (state == CombatState.BOW_AIM) {
			// Both bow holds are blended out, since the riding flag may have changed while aiming.
			gameModel.blendOut(GameModel.ANIM_BOW_AIM_HOLD);
			gameModel.blendOut(GameModel.ANIM_BOW_AIM_HOLD_RIDE);
		} else if (state == CombatState.CROSSBOW_AIM) {
			gameModel.blendOut(GameModel.ANIM_CROSSBOW_AIM_HOLD);
		} else if (state == CombatState.GUN_AIM) {
			gameModel.blendOut(GameModel.ANIM_CROSSBOW_AIM_HOLD);
		}
	}
	
	protected override void onEnterSneak() {
		// Movement slows to the stealth speed scale at once.
		setMoveSpeedScaleImmediate(getStealthSpeedScale());
		// A hidden player is drawn with transparent shaders. doModelAndShaderConfig keeps this
		// choice when the model changes.
		ShaderConfig.configureShaders(getGameModel().gameObject,ShaderConfig.ShaderMode.TRANSPARENT);
		camModeButton.renderer.material.mainTexture = camModeButton.GetComponent<BtnToggleCameraMode>().texHidden;
		// The first detection roll comes 2 s after hiding.
		timeNextSneakCheck = Time.time + 2f;
		MyGameMgr.getInstance().showMessage("You are now hidden.");
		// Hiding itself trains stealth at the player's own level.
		onSkillSuccess(Attribute.AttributeId.STEALTH,level);
		getSwipeLook().updateLookIcon();
	}
	
	protected override void onLeaveSneak() {
		setMoveSpeedScaleImmediate(1f);
		ShaderConfig.configureShaders(getGameModel().gameObject,ShaderConfig.ShaderMode.NORMAL);
		camModeButton.renderer.material.mainTexture = camModeButton.GetComponent<BtnToggleCameraMode>().texNormal;
		MyGameMgr.getInstance().showMessage("You are no longer hidden.");		
		getSwipeLook().updateLookIcon();
	}
	
	protected override void onEnterSwim() {
		// Swimming halves speed and leaves the ride camera.
		setMoveSpeedScaleImmediate(0.5f);
		if (isRiding) {
			CameraMgr.instance.cameraModeId = CameraMgr.Mode.Third;
		}
		// Near-zero gravity keeps a swimmer close to floating. onLeaveSwim restores the land
		// value.
		this.gravity = -0.2f;
	}
	
	protected override void onLeaveSwim() {
		setMoveSpeedScaleImmediate(1f);
		updateGuiIcons(true);
		this.gravity = DEFAULT_GRAVITY;
	}
	
	public override void onMoveStateChange(MoveState moveStateOld, MoveState moveStateNew) {
		// The run-to-idle animation plays only when stopping from forward movement in third-person
		// view on plain footing.
		if (moveStateOld == MoveState.MOVE_FORWARD && moveStateNew == MoveState.IDLE && 
			CameraMgr.instance.cameraModeId == CameraMgr.Mode.Third &&
			!isClimbing && !isRiding && !isSneaking && !isSwimming) {
			gameModel.configureAnim(GameModel.ANIM_RUN_TO_IDLE, 1, WrapMode.Once);
			gameModel.queueAnimationByTag(GameModel.ANIM_RUN_TO_IDLE, 
				((GameModelPlayer)gameModel).blendTimeRunToIdle);
		}
		
		// Speed is derived only on a state change: strafing 60%, backwards 70% on foot or 25%
		// riding, otherwise full. For example, base 4 backwards on foot gives 2.8.
		if (moveStateNew == MoveState.STRAFE_LEFT) {
			speed = calcBaseSpeed() * .6f;
		} else if (moveStateNew == MoveState.STRAFE_RIGHT) {
			speed = calcBaseSpeed() * .6f;
		} else if (moveStateNew == MoveState.MOVE_BACK) {
			if (isRiding) {
				speed = calcBaseSpeed() * .25f;
			} else {
				speed = calcBaseSpeed() * .7f;
			}
		} else {
			speed = calcBaseSpeed();
		}
		// Encumbrance multiplies the result by 0.3, so 2.8 becomes 0.84. The message repeats at
		// most every 3 s.
		if (isEncumbered()) {
			if (Time.time - timeLastEncumberedMessage > 3f) {
				timeLastEncumberedMessage = Time.time;
				GameEventLog.instance.onGameEvent("You are encumbered.\nWeight: " + 
					inventory.getTotalWeight() + " / " + getMaxWeight());
			}
			speed *= 0.3f;
		}
	}
	
	public void stopMovement() {
		// Fully halts input: direction, auto-run, stick, speed and swipe deltas and touches.
		moveDir = Vector3.zero;
		clearAutoMove();
		stick.forceReset();
		resetSpeed();
		swipeLook.resetInputDeltas();
		swipeLook.resetSwipeTouches();
	}
	
	public bool shouldShowAttackButton() {
		if (isSwimming) {
			return false;
		}
		
		if (hasWeaponEquipped()) {
			return true;
		}
		
		return false;
	}
	
	public bool shouldShowJumpButton() {
		if (isInCombat()) {
			return false;
		}
		return true;
	}
	
	public bool shouldShowSpecialButton() {
		ItemInstance item = inventory.getEquippedItem(Inventory.EquipSlot.PRIMARY);
		if (item != null) {
			if (item.def.type == ItemDef.ItemType.WEAPON_MELEE) {
				return true;
			}
			return false;
		}
		return false;
	}
	
	public bool hasWeaponEquipped() {
		ItemInstance item = inventory.getEquippedItem(Inventory.EquipSlot.PRIMARY);
		if (item != null) {
			if (item.def.isWeapon()) {
				return true;
			}
			return false;
		}
		return false;
	}

	public bool hasSpelllEquipped() {
		ItemInstance item = inventory.getEquippedItem(Inventory.EquipSlot.SPELL);
		if (item != null) {
			return true;
		}
		return false;
	}
	
	public bool shouldShowMagicButton() {
		return hasSpelllEquipped();
	}
	
	public VirtualStick getVirtualStick() {
		return this.stick;
	}
	
	public bool autoMove {
		get;
		set;
	}
	
	protected Vector2 dirAutoMove;
	
	public void processAutoMove(Vector2 vSwipe) { 
		// A swipe starts auto-run in its direction (x to the side, y forward). It continues until
		// cleared by a stick grab, an obstacle, an attack or cast, a teleport or death.
		autoMove = true;
		dirAutoMove = vSwipe.normalized;
	}
	
	public void clearAutoMove() { 
		autoMove = false;
	}
	
	public float movePower;
	protected Vector2 calcMoveDir;
	
	public void updateVirtualStick() {
		// moveDir is rebuilt from zero every frame, so with no stick set the player stands still.
		moveDir = Vector3.zero;
		if (stick == null) {
			return;
		}
		
		if (autoMove) {
			movePower = 1f;
			calcMoveDir.x = dirAutoMove.x;
			calcMoveDir.y = dirAutoMove.y;
		} else if (stick.power < 0.3f && stick.isGrabbed) { 
			movePower = 0.3f;
			calcMoveDir.x = 0f;
			calcMoveDir.y = 1f;
		} else {
			movePower = stick.power;
			calcMoveDir.x = stick.vDir.x;
			calcMoveDir.y = stick.vDir.y;
		}
		
		// Grabbing the stick overrides auto-run.
		if (stick.isGrabbed) {
			movePower = 1f;
			if (autoMove) {
				clearAutoMove();
			}
		}
		
		// Flying always moves forward along the camera, at half power when the stick is pulled
		// back.
		if (isFlying) {
			if (stick.vDir.y >= 0) {
				calcMoveDir.y = 1f;
				movePower = 1f;
			} else {
				calcMoveDir.y = 1f;
				movePower = 0.5f;
			}
		}
		
		// Power under 0.1, or a speed scale of 0 such as during a swing, makes the player idle.
		// Climbing and flying also drop vertical speed.
		if (movePower < 0.1f || Mathf.Approximately(moveSpeedScale,0f)) {
			myTransform.position = myTransform.position;
			if (isClimbing || isFlying) {
				moveY = 0f;
				moveStateBase = MoveState.IDLE;
			} else {
				moveStateBase = MoveState.IDLE;
			}
		} else {
			if (isClimbing) {
				// Climbing moves along the wall's vertical direction, the cross product of the
				// inward normal and right, at 30% speed for the vertical part.
				moveDir = calcMoveDir.y * Vector3.Cross(climbNormal, myTransform.right);
				moveY = moveDir.y * movePower * (speed * 0.3f);
			} else if (isFlying) {
				// Flying adds gravity to the vertical speed after applying the camera's pitch.
				moveDir = tCam.forward + (calcMoveDir.x * myTransform.right);
				moveY = moveDir.y * movePower * speed;
				moveY += gravity;
			} else {
				// On the ground, input is flattened to horizontal before normalising.
				moveDir = calcMoveDir.y * myTransform.forward + 
					calcMoveDir.x * myTransform.right;
				moveDir.y = 0f;
			}
			
			// Normalises and then scales by power × speed. Power 0.5 at speed 4 gives length 2.
			// Climbing scales it again by 0.3.
			moveDir.Normalize();
			moveDir *= movePower * speed;
			if (isClimbing) {
				moveDir *= 0.3f;
			}

			// Sideways input over 0.5 with a strong stick, or during auto-run, counts as a strafe.
			// Riding on the ground and climbing cancel strafe motion entirely.
			if (Mathf.Abs(calcMoveDir.x) > 0.5f && (stick.power > 0.5f || autoMove)) {
				if (calcMoveDir.x > 0) {
					moveStateBase = MoveState.STRAFE_RIGHT;
				} else {
					moveStateBase = MoveState.STRAFE_LEFT;
				}
				if ( isRiding && !isFlying) {
					moveDir = Vector3.zero;
				}
				if ( isClimbing ) {
					moveDir = Vector3.zero;
				}
			} else {
				// Everything else is forward or back by the sign of y. Walk and run share
				// MOVE_FORWARD.
				if (calcMoveDir.y > 0) {
					if (movePower > 0.5f) {
						moveStateBase = MoveState.MOVE_FORWARD; //run			
					} else {
						moveStateBase = MoveState.MOVE_FORWARD; //walk
					}
				} else {
					moveStateBase = MoveState.MOVE_BACK; //back
				}
			}
		}
	}
	
	private IEnumerator zoomIn(float targetFov) {
		// After 0.3 s the field of view lerps from the default toward the target over 1 s. Leaving
		// crossbow aim snaps it back to the default and stops.
		yield return new WaitForSeconds(0.3f);
		bool done = false;
		float totalTime = 1f;
		float elapsedTime = 0f;
		while (!done) {
			elapsedTime += Time.deltaTime;
			float t = elapsedTime / totalTime;
			if (t >= 1f) { 
				t = 1f;
				done = true;
			} else if (combatState != CombatState.CROSSBOW_AIM) {
				camMain.fieldOfView = DEFAULT_FOV;
				done = true;
			} else {
				camMain.fieldOfView = Mathf.Lerp(DEFAULT_FOV, targetFov, t);
			}
			yield return 0;
		}
		yield return 0;
	}
	
	public void zoomOut() {
		if (camMain.fieldOfView != DEFAULT_FOV) {
			camMain.fieldOfView = DEFAULT_FOV;
		}
	}

	protected void faceTargetPos() {
		if ( actorTarget != null) {
			swipeLook.setLookAngleTarget(actorTarget.myTransform.position);
		}
	}
	
	public bool isCombatIdle() {
		// Idle states, plus a melee swing that has passed its finishTime, count as idle.
		// isMagicAttackReady depends on this.
		if (combatState == CombatState.NONE || 
			combatState == CombatState.MELEE_IDLE || 
			combatState == CombatState.BOW_IDLE ||
			combatState == CombatState.CROSSBOW_IDLE ||
			combatState == CombatState.GUN_IDLE ||
			combatState == CombatState.MAGIC_IDLE) {
			return true;
		}
		
		if (combatState == CombatState.MELEE && lastAttackAnimConfig != 
				null && hasTimeElapsedSinceAttack(lastAttackAnimConfig.finishTime)) {
			return true;
		}
		
		return false;
	}
	
	public bool isMagicAttackReady() {
		if (!isCombatIdle()) {
			return false;
		}
		// At least 2 s must pass between casts.
		if ( (Time.time - timeLastMagicAttack) > 2f) {
			return true;
		} 
		return false;
	}
	
	public Transform getCamControlTransform() {
		return tCamControl;
	}
	
	public GameModel getGameModelFirst() {
		return gameModelFirst;
	}

	public GameModel getGameModelThird() {
		return gameModelThird;
	}
	
	public GameModel getGameModelEquip() {
		return gameModelEquip;
	}
	
	public void setHairColor(Color c) {
		colorHair = c;
		refreshHairColor();		
	}
	
	public void setEyeColor(Color c) {
		// Only the third-person and equipment models get the eye colour.
		colorEyes = c;
		ModelEyes modEyes = null;
		modEyes = gameModelThird.getModelEyes();
		if (modEyes != null) {
			modEyes.objEyes.renderer.material.color = colorEyes;
		}
		modEyes = gameModelEquip.getModelEyes();
		if (modEyes != null) {
			modEyes.objEyes.renderer.material.color = colorEyes;
		}
	}
	
	public void setSkinColor(Color c) {
		colorSkin = c;
		// Skin colour applies to all three models, since the first-person model shows skin too.
		gameModelFirst.setSkinColor(colorSkin);
		gameModelThird.setSkinColor(colorSkin);
		gameModelEquip.setSkinColor(colorSkin);
	}
	
	public void refreshHairColor() {
		// Hair colour goes only to the third-person and equipment models.
		gameModelThird.setHairColor(colorHair);
		gameModelEquip.setHairColor(colorHair);
	}
	
	public int getCustomHeadIndex() {
		return indexCustomHead;
	}
	
	public int getFace() {
		return indexFace;
	}

	public int getFaceDetailIndex() {
		return indexFaceDetail;
	}
	
	public int getCustomBeardIndex() {
		return indexCustomBeard;
	}
	
	public int getCustomHairIndex() {
		return indexCustomHair;
	}
	
	public void setCustomHead(int index) {
		indexCustomHead = index;
		gameModelThird.setCustomHead(index);
		gameModelEquip.setCustomHead(index);
	}
	
	public void setCustomBeard(int index) {
		indexCustomBeard = index;
		gameModelThird.setCustomBeard(index);
		gameModelEquip.setCustomBeard(index);
		// Changing the beard or hair mesh reapplies the stored hair colour to it.
		refreshHairColor();
	}
	
	public void setCustomHair(int index) {
		indexCustomHair = index;
		gameModelThird.setCustomHair(index);
		gameModelEquip.setCustomHair(index);
		refreshHairColor();
	}

	public void setFace(int index) {
		indexFace = index;
		gameModelThird.setFace(index);
		gameModelEquip.setFace(index);
	}

	public void setFaceDetail(int index) {
		indexFaceDetail = index;
		gameModelThird.setFaceDetail(index);
		gameModelEquip.setFaceDetail(index);
	}
	
	protected void createModels(string firstPersonModelName, string thirdPersonModelName, string inventoryModelName) {
		// Each resource must contain a GameModelPlayer component, which initGameModel then binds
		// to this actor.
		GameObject objFirst = Instantiate(Resources.Load(firstPersonModelName)) as GameObject;
		
		objFirst.transform.parent = myTransform;
		objFirst.transform.localPosition = Vector3.zero;
		objFirst.transform.localRotation = Quaternion.identity;

		gameModelFirst = objFirst.GetComponent<GameModelPlayer>();
		gameModelFirst.initGameModel(this);

		// The model is set up at the player's origin, then moved under CamControl, and the main
		// camera is attached to its head mount.
		objFirst.transform.parent = tCamControl;
		tCam.parent = gameModelFirst.getMountPointByName(GameModel.MOUNT_HEAD);
		
		GameObject objThird = Instantiate(Resources.Load(thirdPersonModelName)) as GameObject;
		
		objThird.transform.parent = myTransform;
		objThird.transform.localPosition = Vector3.zero;
		objThird.transform.localRotation = Quaternion.identity;
		gameModelThird = objThird.GetComponent<GameModelPlayer>();
		gameModelThird.initGameModel(this);
		
		GameObject objEquip = Instantiate(Resources.Load(inventoryModelName)) as GameObject;
		
		objEquip.transform.parent = myTransform;
		objEquip.transform.localPosition = Vector3.zero;
		objEquip.transform.localRotation = Quaternion.identity;
		gameModelEquip = objEquip.GetComponent<GameModelPlayer>();
		gameModelEquip.initGameModel(this);
		
		// Applies the default head. Beard and hair use whatever indices the fields hold, which are
		// 0 on a fresh actor.
		indexCustomHead = GameModel.DEFAULT_PLAYER_HEAD_INDEX;
		setCustomHead(indexCustomHead);
		setCustomBeard(indexCustomBeard);
		setCustomHair(indexCustomHair);
		
		// listGameModels drives setActiveModel and helm hair hiding.
		listGameModels.Add(gameModelFirst);
		listGameModels.Add(gameModelThird);
		listGameModels.Add(gameModelEquip);
		
		// Third-person is the active model at start.
		setActiveModel(gameModelThird);
	}
	
	public void setActiveModel(GameModel activeModel) {
		this.gameModel = activeModel;
		// Only the active model stays on the player model layer. The others go to the hidden
		// layer, which the camera culls.
		foreach (GameModel gm in listGameModels) {
			if (gm != activeModel) {
				GameUtil.setLayerRecursively(gm.gameObject,MyGameMgr.LAYER_HIDDEN);
			} else {
				GameUtil.setLayerRecursively(gm.gameObject,MyGameMgr.LAYER_PLAYER_MODEL);
			}
		}
		this.updateModelFromInventory();
		StartCoroutine(doModelAndShaderConfig());
	}

	private IEnumerator doModelAndShaderConfig() {
		yield return null;  //wait a frame for model to update, otherwise light doesn't seem to be correct
		// A hidden player keeps transparent shaders except on the equipment model, which always
		// draws normally.
		if (this.isSneaking) {
			if (gameModel != gameModelEquip) {
				ShaderConfig.configureShaders(getGameModel().gameObject,ShaderConfig.ShaderMode.TRANSPARENT);
			} else {
				ShaderConfig.configureShaders(getGameModel().gameObject,ShaderConfig.ShaderMode.NORMAL);
			}	
		} else {
			ShaderConfig.configureShaders(getGameModel().gameObject,ShaderConfig.ShaderMode.NORMAL);
		}
		positionMounts();
	}
	
	public override bool isPlayer() {
		return true;
	}
	
	public override LayerList getWeaponEffectLayerList() {
		return effectLayerList;
	}
	
	public void setTarget(GameActor actor) {	
		// actor must be non-null, because its position is read at once to aim the look.
		this.actorTarget = actor;
		swipeLook.setLookAngleTarget(actor.myTransform.position);
	}
	
	public void clearTarget() {
		actorTarget = null;
	}
	
	public override GameActor getPreferredTarget() {
		return actorTarget;
	}
	
	public bool isMyTarget(GameObject obj) {
		// Returns false when no target is set.
		if (actorTarget == null) {
			return false;
		}
		if (actorTarget.gameObject == obj) {
			return true;
		}
		return false;
	}
	
	private void OnControllerColliderHit(ControllerColliderHit hit) {
		// A climbable contact at the side or below allows climbing. Touching ordinary world
		// geometry turns climbing off.
		if (hit.gameObject.layer == MyGameMgr.LAYER_CLIMBABLE) {
			if ( (controller.collisionFlags & CollisionFlags.Sides) != 0 || (controller.collisionFlags & CollisionFlags.Below) != 0 ) {
				canClimbHere = true;
				groundNormal = hit.normal;
			}
		} else if (hit.gameObject.layer == MyGameMgr.LAYER_DEFAULT  ||
			hit.gameObject.layer == MyGameMgr.LAYER_WORLD || hit.gameObject.layer == MyGameMgr.LAYER_WORLD_OBJECT) {
			
			groundNormal = hit.normal;
			canClimbHere = false;
			isClimbing = false;
		}
	}
	
	public void setStick(VirtualStick stick) {
		this.stick = stick;
	}
	
	public bool isCriminal() {
		// Starting reputation is 350 for a new game and 0 after clearGameState.
		if (reputation < 300) {
			return true;
		}
		return false;
	}
	
	public int getReputation() {
		return this.reputation;
	}
	
	public void modifyReputation(int amount) {
		// Clamps to 0-1000, so 950 + 100 gives 1000. An amount of 0 still reports "increased".
		this.reputation += amount;
		this.reputation = Mathf.Clamp(this.reputation, 0, 1000);
		if (amount >= 0) {
			GameEventLog.instance.onGameEvent("Your reputation increased.\n " + getReputationDesc());
		} else {
			GameEventLog.instance.onGameEvent("Your reputation decreased.\n " + getReputationDesc());
		}
		
		achievementMgr.onReputationChanged(this.reputation);
	}
	
	public void modifyReputationWithMax(int amount, int maxReputation) {
		// Caps at maxReputation instead of 1000. For example, 280 + 50 with a max of 300 gives
		// 300.
		this.reputation += amount;
		this.reputation = Mathf.Clamp(this.reputation, 0, maxReputation);
		if (amount >= 0) {
			GameEventLog.instance.onGameEvent("Your reputation increased.\n " + getReputationDesc());
		} else {
			GameEventLog.instance.onGameEvent("Your reputation decreased.\n " + getReputationDesc());
		}
		
		achievementMgr.onReputationChanged(this.reputation);
	}
	
	public void setReputation(int amount) {
		this.reputation = amount;
		this.reputation = Mathf.Clamp(this.reputation, 0, 1000);
		GameEventLog.instance.onGameEvent("Your reputation changed.\n " + getReputationDesc());
		
		achievementMgr.onReputationChanged(this.reputation);
	}
	
	public string getReputationDesc() {
		// Integer division picks the label: 350 → index 3 (Neutral), 1000 → index 10.
		int index = this.reputation / 100;
		return "Reputation: " + this.reputation + "\n(" + ReputationDesc[index] + ")";
	}
	
	public int getIapCurrency() {
		return iapCurrency;
	}
	
	public void modifyIapCurrency(int amount) {
		// Adds without clamping. hasIapCurrency is the balance check.
		iapCurrency += amount;
	}
	
	public bool hasIapCurrency(int amount) {
		if (iapCurrency >= amount) {
			return true;
		}
		return false;
	}
	
	public void startPickpocket(GameActor actorTarget) {
		// Pauses the game and opens the loot GUI on the target's inventory, filtered to the OTHER
		// category and flagged for pickpocketing.
		MyGameMgr.getInstance().pauseGame();
		GuiInventoryLoot.instance.setInventory(actorTarget.inventory);
		GuiInventoryLoot.instance.setFilterCategory((int)ItemDef.ItemCategory.OTHER);
		GuiInventoryLoot.instance.configure(actorTarget.name + " [Pickpocket]", actorTarget, true);
		SimpleGUI.instance.showOnlyElementsWithTag(MyGameMgr.TAG_GUI_LOOT);
	}	

	public void clearGameState() {
		// Resets the actor to a blank slate before a new game or a load. Health and mana become 1,
		// appearance returns to defaults and reputation becomes 0.
		tickCount = 0;
		
		inventory.clear();
		questMgr.clear();
		achievementMgr.clear();
		talentMgr.clear();
		gameEffectMgr.clearAll();
		effectRidable = null;
		setCurrentHealth(1);
		setCurrentMana(1);
		
		// Default hair, skin and eye colours. Loading or character creation replace them.
		setHairColor(new Color(.5f,.25f,0.03f));
		setSkinColor(new Color(.8f,.8f,.8f,1));
		setEyeColor(Color.cyan);
		
		this.setCustomHair(0);
		this.indexFace = 0;
		this.indexFaceDetail = 0;
		
		hasDied = false;
		level = 1;
		iapCurrency = 0;
		reputation = 0;
	}
	
	public override void onGameLoad() {
		// A load never resumes in water or hidden.
		this.isSwimming = false;
		this.isSneaking = false;
		
		LogMgr.log(LogMgr.LogLevel.RELEASE, MyGameMgr.LOG_DATA, "player onGameLoad");
		DataTable dt = getDataTable();
		// Appearance is applied through the setters so all models update. Hair and beard setters
		// also reapply the hair colour.
		setCustomHead(dt.getInt(PROP_CUSTOM_HEAD));
		setCustomBeard(dt.getInt(PROP_CUSTOM_BEARD));
		setCustomHair(dt.getInt(PROP_CUSTOM_HAIR));
		setFace(dt.getInt(PROP_FACE));
		setFaceDetail(dt.getInt(PROP_FACE_DETAIL));
		
		Vector3 v1 = dt.getVector3(PROP_HAIR_COLOR);
		Color color1 = new Color(v1.x,v1.y,v1.z,1f);
		setHairColor(color1);
		
		Vector3 v2 = dt.getVector3(PROP_SKIN_COLOR);
		Color color2 = new Color(v2.x,v2.y,v2.z,1f);
		setSkinColor(color2);
		
		Vector3 v3 = dt.getVector3(PROP_EYE_COLOR);
		Color color3 = new Color(v3.x,v3.y,v3.z,1f);
		setEyeColor(color3);
		
		// Head mesh modifiers are loaded into the third-person model and then copied to the
		// equipment model, so both heads match.
		MeshModMgr modMgr = gameModelThird.getCustomHeadMeshModMgr();
		
		if ( modMgr != null) {
			modMgr.loadData(dt);
			modMgr.recalcMesh();
			
			MeshModMgr modMgr2 = gameModelEquip.getCustomHeadMeshModMgr();
			modMgr2.copyMeshModifierDataFrom( modMgr );
		}
		
		this.currentScene = dt.getString(PROP_CURRENT_SCENE);
		myTransform.position = dt.getVector3(PROP_POSITION);
		myTransform.rotation = Quaternion.Euler(0, dt.getFloat(PROP_FACING),0);
		print("restore player position: " + myTransform.position);
		if ( swipeLook != null ) {
			// false restores the look state without moving the camera at once.
			swipeLook.setInitialCameraPosition(false);
		}
		
		// Missing keys default to level 1, xp 0, hunger 0 and tick count 0.
		level = dt.getInt(PROP_LEVEL,1);
		xp = dt.getFloat(PROP_XP,0f);
		
		hunger = dt.getInt(PROP_HUNGER,0);
		tickCount = dt.getInt(PROP_TICK_COUNT,0);
		
		// Each subsystem reads its own keys from the same table.
		actionPanel.loadData(dt);
		inventory.loadData(dt);
		attMgr.loadData(dt);
		questMgr.loadData(dt);
		achievementMgr.loadData(dt);
		talentMgr.loadData(dt);

		setCurrentHealth(dt.getInt(PROP_CURRENT_HEALTH));
		setCurrentMana(dt.getInt(PROP_CURRENT_MANA));
		
		reputation = dt.getInt(PROP_REPUTATION);
		iapCurrency = dt.getInt(PROP_IAP_CURRENCY);
		
		// The mount is restored only when a ride id was saved, by recreating that effect at level
		// 1.
		if (dt.hasKey(PROP_RIDE_EFFECT_ID)) {
			string rideEffectId = dt.getString(PROP_RIDE_EFFECT_ID);
			print("Restore ride effect: " + rideEffectId);
			createEffect(rideEffectId,1);
		}
		// Re-evaluates reputation achievements for the loaded value.
		achievementMgr.onReputationChanged(this.reputation);
		
		printStats("OnGameLoad");
	}
	
	public override void onGameSave() {
		LogMgr.log(LogMgr.LogLevel.RELEASE, MyGameMgr.LOG_DATA, "player onGameSave");
		DataTable dt = getDataTable();
		// Clears the table first, so a key such as the ride id from an earlier save doesn't
		// survive once the player stops riding.
		dt.clear();
		dt.setInt(PROP_FACE,indexFace);
		dt.setInt(PROP_FACE_DETAIL,indexFaceDetail);
		dt.setInt(PROP_CUSTOM_BEARD,indexCustomBeard);
		dt.setInt(PROP_CUSTOM_HEAD,indexCustomHead);
		dt.setInt(PROP_CUSTOM_HAIR,indexCustomHair);
		
		// Colours are saved as RGB only. onGameLoad rebuilds them with alpha 1.
		dt.setVector3(PROP_HAIR_COLOR,new Vector3(
			colorHair.r,
			colorHair.g,
			colorHair.b));	
			
		dt.setVector3(PROP_SKIN_COLOR,new Vector3(
			colorSkin.r,
			colorSkin.g,
			colorSkin.b));	
			
		dt.setVector3(PROP_EYE_COLOR,new Vector3(
			colorEyes.r,
			colorEyes.g,
			colorEyes.b));	

		MeshModMgr modMgr = gameModelThird.getCustomHeadMeshModMgr();
		if ( modMgr != null) {
			modMgr.saveData(dt);
		}
		
		dt.setInt(PROP_CURRENT_HEALTH, currentHealth);
		dt.setInt(PROP_CURRENT_MANA, currentMana);
		
		dt.setInt(PROP_LEVEL, level);
		dt.setFloat(PROP_XP, xp);
		dt.setInt(PROP_REPUTATION, reputation);
		dt.setInt(PROP_IAP_CURRENCY, iapCurrency);
		dt.setInt(PROP_HUNGER, hunger);
		dt.setInt(PROP_TICK_COUNT, tickCount);
		
		dt.setString(PROP_CURRENT_SCENE, currentScene);
		dt.setVector3(PROP_POSITION,myTransform.position);
		// Only the yaw is kept, matching the Euler(0, facing, 0) used on load.
		dt.setFloat(PROP_FACING,myTransform.eulerAngles.y);
		print("saved player position: " + myTransform.position);
		
		actionPanel.saveData(dt);
		inventory.saveData(dt);
		attributeMgr.saveData(dt);
		questMgr.saveData(dt);
		achievementMgr.saveData(dt);
		talentMgr.saveData(dt);

		// Saves the mount's effect id so onGameLoad can recreate it.
		if (isRiding) {
			string rideEffectId = effectRidable.def.id;
			dt.setString(PROP_RIDE_EFFECT_ID, rideEffectId);
			print("saving ride effect: " + rideEffectId);
		}

		printStats("OnGameSave");
	}

	public override void onPrefabAttached(PrefabDef prefabDef) {
		// A helm hides hair on all models, and onPrefabDetached shows it again.
		if (prefabDef.mountName == "helm") {
			foreach (GameModel gmPlayer in listGameModels) {
				gmPlayer.setHairVisible(false);
			}
		}
	}
	
	public override void onPrefabDetached(PrefabDef prefabDef) {
		if (prefabDef.mountName == "helm") {
			foreach (GameModel gmPlayer in listGameModels) {
				gmPlayer.setHairVisible(true);
			}
		}
	}
	
	protected void printStats(string s) {
		// Logs position and yaw with a caller tag.
		print(s + ": " + myTransform.position.ToString() + " : " + myTransform.rotation.eulerAngles.y);
	}
	
	private void OnDrawGizmos() {
		// Draws a cyan 1-unit wire sphere at the player in the editor.
		Gizmos.color = Color.cyan;
		Gizmos.DrawWireSphere(base.transform.position, 1);
	}
	
}
