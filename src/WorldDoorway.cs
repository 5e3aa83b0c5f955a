/*
 * Teleports the player between two points in the same scene when the doorway is activated. Awake
 * builds a condition set from unlockConditions. onActivate checks a one-second cooldown, then
 * those conditions, then KeyLock, and starts the handleActivate coroutine. That coroutine opens
 * the door, fades to white and waits until the fader callback fadeStatus sets movePlayer. It then
 * places the player on the ground at tDestination, closes the door after half a second and brings
 * back the game GUI. With hideIfLocked set, the door sits on the activatable layer only while its
 * conditions are met.
 */
using UnityEngine;
using System.Collections;

public class WorldDoorway : MonoBehaviour 
{
	public Transform tDestination;
	public GameObject objAnimate;
	public bool hideIfLocked;
	public ConditionDef[] unlockConditions;
	public bool showOnLocalMap = true;
	public static string ANIM_OPEN = "open";

	/// <summary>
	/// Earliest Time.time at which onActivate responds again; set one second ahead after a
	/// successful activation.
	/// </summary>
	protected float timeNextReady;
	/// <summary>
	/// Rest rotation of the animated part, captured in Start; rotateDoorway swings away from it and
	/// handleActivate snaps back to it.
	/// </summary>
	protected Quaternion qStartLocalRotation;
	protected ConditionalDataDef condDataDef;
	/// <summary>
	/// Set by fadeStatus; handleActivate polls it every frame and moves the player only once it
	/// becomes true.
	/// </summary>
	protected bool movePlayer;
	
	void Awake() {

		// init conditional data
		condDataDef = new ConditionalDataDef();
		// Null entries in the inspector array are skipped rather than added as conditions.
		if (unlockConditions != null) {
			for (int i=0;i<unlockConditions.Length;i++) {
				if (unlockConditions[i]!=null) {
					condDataDef.addCondition(unlockConditions[i]);
				}
			}
		}
	}
	
	void Start() 
	{
		if (objAnimate!=null) {
			qStartLocalRotation = objAnimate.transform.localRotation;
		}
		
		// Without a GameMgr instance the layer is never touched and keeps its scene value.
		if (hideIfLocked && GameMgr.instance!=null) {
			updateVisibility();
			// After the first check the layer is rechecked every 10 seconds, so an unlock can take
			// up to 10 seconds to show.
			InvokeRepeating("updateVisibility", 10, 10);
		}
	}
	
	private void updateVisibility() {
		if (!condDataDef.isConditionsMet()) {
			gameObject.layer = MyGameMgr.LAYER_DEFAULT;
		} else {
			gameObject.layer = MyGameMgr.LAYER_ACTIVATABLE;
		}
	}
	
	public void onActivate() 
	{	
		if (Time.time < timeNextReady) {
			return;
		}
		
		// A failure here shows the message and returns before KeyLock.tryActivate is reached or
		// the cooldown is set.
		if (!condDataDef.isConditionsMet()) {
			MyGameMgr.getInstance().showMessage("The door is sealed.");
			return;
		}
		if (!KeyLock.tryActivate(gameObject)) {
			return;
		}
		
		// The cooldown starts only after every check passes, so a refused attempt can be retried
		// at once.
		timeNextReady = Time.time + 1;
		
		print("activate world doorway: " + gameObject.name);
		StartCoroutine(handleActivate());
	}
	
	protected void fadeStatus(int status) 
	{
		// Only STATUS_FADE1 releases the wait in handleActivate; any other status is ignored.
		if (status == GuiFader.STATUS_FADE1) {
			movePlayer = true;
		}
	}
	
	protected bool hasOpenAnimation() 
	{
		// Dereferences objAnimate directly, so callers check it for null first.
		if (objAnimate.animation!=null && objAnimate.animation[ANIM_OPEN]!=null) {
			return true;
		}
		return false;
	}
	
	private IEnumerator handleActivate()
	{
		SimpleGUI.instance.hideAllElements();
		
		if (objAnimate!=null) {
			if (hasOpenAnimation()) {
				// Opening plays the clip forward from time 0; the close at the end plays the same
				// clip backward from time 1 at speed -1.
				objAnimate.animation[ANIM_OPEN].time = 0;
				objAnimate.animation[ANIM_OPEN].speed = 1f;
				objAnimate.animation.CrossFade(ANIM_OPEN, 0);
			} else {
				// Without an open clip, the part swings 30 degrees in yaw over one second.
				StartCoroutine(rotateDoorway());
			}
		}
		
		if (audio!=null) {
			audio.Play();
		}

		movePlayer = false;
		// Fades from transparent white to opaque white over one second, with fadeStatus as the
		// callback.
		MyGameMgr.getInstance().getGuiFader().startFade(new Color(1,1,1,0), new Color(1,1,1,1), 1.0f, true, fadeStatus);
		while (!movePlayer) {
			yield return null;
		}
		
		Vector3 positionActual = tDestination.position;
		float height;
		// When a ground height is found near the destination, the player is placed 0.05 above it;
		// otherwise the destination's own y is kept.
		if (MyGameMgr.getInstance().getWorldHeight(1.0f, positionActual, out height)) {
			positionActual.y = height + 0.05f;
		}
		// Only the destination's yaw is used, so a tilted marker still leaves the player upright.
		GameActorPlayer.instance.setWorldPositionAndRotation(positionActual, Quaternion.Euler(0, tDestination.rotation.eulerAngles.y, 0));
	
		// force update of nearby npc positions so player doesn't appear on top of them immediately after door change
		MyGameMgr.getInstance().updateNearbyNpcs(false);

		yield return new WaitForSeconds(0.5f);
		
		if (objAnimate!=null) {
			if (hasOpenAnimation()) {
				objAnimate.animation[ANIM_OPEN].time = 1;
				objAnimate.animation[ANIM_OPEN].speed = -1f;
				objAnimate.animation.CrossFade(ANIM_OPEN, 0);
			} else {
				// Without an open clip the part jumps straight back to its rest rotation; there is
				// no reverse swing.
				objAnimate.transform.localRotation = qStartLocalRotation;
			}
		}
		
		// While a cut scene runs, the GUI stays hidden and the ride check is skipped.
		if (!CutScene.cutSceneIsRunning) {
			SimpleGUI.instance.showElementsWithTag(MyGameMgr.TAG_GUI_GAME);
			if (CameraMgr.instance.cameraModeId==CameraMgr.Mode.Ride && !GameActorPlayer.instance.canRideHere()) {
				GameActorPlayer.instance.dismount();
			}
		}
	}
	
	protected void moveAggroedNpcs() 
	{
		// Moves every active, living NPC whose target enemy is the player onto the player's
		// position.
		foreach (GameActorNpc npc in GameActorNpc.listAllNpc) {
			if (npc.gameObject.active && !npc.isDead() && npc.getStateMgr().targetEnemy == GameActorPlayer.instance) {
				npc.myTransform.position = GameActorPlayer.instance.myTransform.position;
			}
		}
	}
	
	protected IEnumerator rotateDoorway()
	{
		Transform tDoor = objAnimate.transform;
	    float timeElapsed = 0f;
		bool done = false;
		
		Vector3 startingAngles = qStartLocalRotation.eulerAngles;
		// The target keeps the rest pitch and roll and turns yaw by minus 30 degrees.
		Quaternion targetRotation = Quaternion.Euler(new Vector3(startingAngles.x, startingAngles.y-30, startingAngles.z));
		
		// repeat
		while (!done)
		{
			timeElapsed += Time.deltaTime;
			// t reaches 1 after one second; clamping it makes the last frame land exactly on the
			// target rotation.
			float t = timeElapsed/1.0f;
			if (t >= 1.0f) {
				t = 1.0f;
				done = true;
			}
			tDoor.localRotation = Quaternion.Slerp(qStartLocalRotation, targetRotation, t);
			yield return null;
		}
	}
	
	void OnDrawGizmos() 
	{
		// A grey 2-unit cube marks a doorway with no destination; a green one marks a doorway that
		// has one.
		if (tDestination==null) {
			Gizmos.color = Color.grey;
		} else {
			Gizmos.color = Color.green;
		}
	    Gizmos.DrawCube (transform.position, 2f * Vector3.one);
	}
	
	void OnDrawGizmosSelected() 
	{
	    Gizmos.color = Color.cyan;
	    // The 2-unit ray shows which way the doorway faces.
	    Gizmos.DrawRay (transform.position, transform.forward * 2);
	}

}
