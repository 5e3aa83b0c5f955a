/*
 * Moves a gate between a closed pose and an open pose, and persists whether it is open. Awake
 * records each piece's closed pose and builds the unlock conditions. onActivate checks a debounce,
 * then the conditions, then any KeyLock before open or close runs. The move either animates in a
 * coroutine over openTime or snaps at once when restoring saved state. onGameTick handles
 * auto-closing, and the open flag is saved under PROP_IS_OPEN.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class GatePiece {
	/// <summary>
	/// Filled in Awake from the transform, so the piece must start in its closed pose.
	/// </summary>
	public Vector3 posClosed;
	public Quaternion rotClosed;

	public Transform tObj;
	public Transform tOpen;
	/// <summary>
	/// Start position of the current move, captured when moveGate begins.
	/// </summary>
	public Vector3 posTmp;

	public bool movePosition = true;
	public bool moveRotation = true;
}

/*
 * has some condition that unlocks gate
 * has a position Open and Close Gate
 * has KeyLock attached
 */
public class Gate : GameBehaviourPersistent
{
	public GatePiece[] gatePieces;
	public ConditionDef[] unlockConditions;
	public bool consumeKey;
	/// <summary>
	/// NEVER keeps the gate open once opened. MANUAL closes it on the next activation. AUTO closes
	/// it after autoCloseSeconds.
	/// </summary>
	public enum GateClose {NEVER, MANUAL, AUTO};
	public GateClose gateClose;

	public GameObject objDisableOnOpen;

	protected ConditionalDataDef condDataDef;
	protected float timeLastActivate;
	protected float timeLastOpened;
	protected float timeLastClosed;

	public float openTime = 1f;
	public float autoCloseSeconds = 5f;

	//
	// tag gates as savable game objects
	//
	void Awake () {
		ID = generateID();

		GameMgr.registerGameBehaviour(this);

		condDataDef = new ConditionalDataDef();
		for (int i = 0; i < unlockConditions.Length; ++i){
			if (unlockConditions[i] != null) {
				condDataDef.addCondition(unlockConditions[i]);
			}
		}

		// remember closed positioning
		for (int i = 0; i < gatePieces.Length; ++i){
			gatePieces[i].posClosed = gatePieces[i].tObj.position;
			gatePieces[i].rotClosed = gatePieces[i].tObj.rotation;
		}
	}

	//
	// game managed initialization
	//
	public override void onGameInit(GameBehaviour.InitLevel level) {
		if (level == GameBehaviour.InitLevel.THREE) {
			restoreState();
		}
	}

	// frequency update; replaces Update()
	public override void onGameTick() {
		// With autoCloseSeconds 5, a gate opened at time 10 closes on the first tick after time
		// 15.
		if (isOpen && gateClose == GateClose.AUTO && Time.time - timeLastOpened > autoCloseSeconds) {
			close(true);
		}
	}

	protected void restoreState(){
		DataTable dataTable = getDataTable();

		bool isOpen = dataTable.getBool(PROP_IS_OPEN, false);
		if (isOpen) {
			// Restoring passes false, so the pieces jump straight to the open pose with no sound
			// or animation.
			open(false);
		}
	}

	public override void onGameSave() {
		DataTable dataTable = getDataTable();

		// A missing data table only logs a message, so nothing is saved for this gate.
		if (dataTable == null) {
			LogMgr.log(MyGameMgr.LOG_DATA, "*****Gate has no ID assignged!");
			return;
		}
		dataTable.setBool(PROP_IS_OPEN, isOpen);
	}

	public void onActivate(){

		// With openTime 1, a second activation within 1.1 seconds of the last one is ignored, even
		// if it would close the gate.
		if (Time.time - timeLastActivate < openTime + .1f) {
			return;
		}
		timeLastActivate = Time.time;

		if (!isOpen) {
			if (!condDataDef.isConditionsMet()){
				GameEventLog.instance.onGameEvent("The gate is sealed.");
				return;
			}
			// tryActivate returns true when there is no lock or it is already unlocked. If the
			// player holds the key, it unlocks the lock and returns true. Otherwise it starts
			// lockpicking or shows a message and returns false.
			if (!KeyLock.tryActivate(gameObject)) {
				return;
			}
		}

		if (!isOpen) {
			open(true);
			if (consumeKey) {
				// Removes one matching item for each HAS_ITEM condition whose item the player
				// holds.
				for (int i = 0; i < unlockConditions.Length; ++i){
					if (unlockConditions[i] != null && unlockConditions[i].type == ConditionDef.ConditionType.HAS_ITEM) {
						ItemInstance itemInstance = GameActorPlayer.instance.inventory.findItembyId(unlockConditions[i].sData);
						if (itemInstance != null) {
							print ("Consume key ID: " + unlockConditions[i].sData);
							GameActorPlayer.instance.inventory.consumeItemInstance(itemInstance);
						}
					}
				}
			}
		}else {
			if (gateClose == GateClose.MANUAL){
				close(true);
			}
		}
	}

	public void open(bool wasActivated){

		timeLastOpened = Time.time;

		isOpen = true;

		// In MANUAL mode the collider stays enabled while the gate is open.
		if (gateClose != GateClose.MANUAL && collider != null) {
			collider.enabled = false;
		}

		GameUtil.setActiveState(gameObject, true);

		if (objDisableOnOpen != null) {
			GameUtil.setActiveState(objDisableOnOpen, false);
		}

		if (wasActivated) {
			// Stopping any running move first keeps two coroutines from driving the pieces at
			// once.
			StopAllCoroutines();
			StartCoroutine(moveGate());
		}else {
			updatePositionOpen(1f);
		}
	}

	public void close(bool wasActivated){
		timeLastClosed = Time.time;
		isOpen = false;
		if (collider != null) {
			collider.enabled = true;
		}
		if (wasActivated) {
			StopAllCoroutines();
			StartCoroutine(moveGate());
		}else {
			updatePositionClose(1f);
		}
	}

	protected IEnumerator moveGate() {
		if (audio != null) {
			audio.Play();
		}

		bool done = false;

		float timeElapsed = 0f;

		for (int i = 0; i < gatePieces.Length; ++i) {
			// Starting from the current position lets a move reverse smoothly from partway
			// through.
			gatePieces[i].posTmp = gatePieces[i].tObj.position;
		}

		while (!done){
			timeElapsed += Time.deltaTime;

			// With openTime 1, after 0.5 seconds t is 0.5. On the last frame t can pass 1, which
			// Lerp clamps to the end pose.
			float t = timeElapsed / openTime;

			if (t >= 1f) {
				done = true;
			}

			if (isOpen) {
				updatePositionOpen(t);
			}else {
				updatePositionClose(t);
			}

			yield return null;
		}
	}

	protected void updatePositionOpen(float t) {
		// slide pieces okay
		for (int i = 0; i < gatePieces.Length; ++i) {
			if (gatePieces[i].movePosition){
				gatePieces[i].tObj.position = Vector3.Lerp(gatePieces[i].posTmp, gatePieces[i].tOpen.position, t);
			}
			if (gatePieces[i].moveRotation){
				// Rotation always starts from rotClosed, not from the current rotation; only
				// position uses posTmp.
				gatePieces[i].tObj.rotation = Quaternion.Lerp(gatePieces[i].rotClosed, gatePieces[i].tOpen.rotation, t);
			}
		}
	}

	protected void updatePositionClose(float t) {
		for (int i = 0; i < gatePieces.Length; ++i) {
			// slide pieces okay
			if (gatePieces[i].movePosition){
				gatePieces[i].tObj.position = Vector3.Lerp(gatePieces[i].posTmp, gatePieces[i].posClosed, t);
			}
			if (gatePieces[i].moveRotation){
				gatePieces[i].tObj.rotation = Quaternion.Lerp(gatePieces[i].tOpen.rotation, gatePieces[i].rotClosed, t);
			}
		}
	}


	public bool isOpen {
		get;
		set;
	}
	public static string PROP_IS_OPEN = "isOpen";
}
