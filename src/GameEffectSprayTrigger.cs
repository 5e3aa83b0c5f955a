/*
 * Aims a spray trigger that stays attached to its parent and turns every frame toward a target
 * point. For a player owner that point is the locked target or a point 30 units along the main
 * camera's view; for any other owner it is one unit in front of the owner. Entering colliders gets
 * the GameEffect applied, staying colliders get it again each physics step when isContinuous is
 * set, and leaving colliders have it removed through the matching remove calls. configure must run
 * before onActivate, since direction updates read the owner.
 */
using UnityEngine;


/*
 * Effect that shoots forward some kind of effect and trigger, so something like hot liquid or a flame.
 * */
public class GameEffectSprayTrigger : MonoBehaviour {
	public GameObject prefabHitEffect;

	/// <summary>
	/// When set, OnTriggerStay re-applies the effect on every physics step while a collider stays
	/// inside.
	/// </summary>
	public bool isContinuous;

	/// <summary>
	/// When set, the world physics layer is treated like world geometry on enter and stay.
	/// </summary>
	public bool affectWorldPhysics;

	protected GameObject objRoot;
	protected GameActor actorOwner;	
	protected GameEffect gameEffect;
	protected Vector3 dir;
	protected bool isFired;
	protected float timeFire;
	protected Transform myTransform;
	protected Vector3 targetPos;

	void Awake() {
		myTransform = transform;
	}
	
	public void configure(GameActor owner, GameEffect gameEffect) {
		actorOwner = owner;
		this.gameEffect = gameEffect;
		ObjectPoolMgr.instance.ensurePool(prefabHitEffect);
	}

	public void onActivate() {
		GameUtil.setLayerRecursively(gameObject, MyGameMgr.LAYER_PROJECTILE);
		// The object keeps its parent, so zeroing the local pose snaps it to the parent's origin
		// before it is aimed.
		myTransform.localPosition = Vector3.zero;
		myTransform.localRotation = Quaternion.identity;

		updateSprayDir();

		
		myTransform.rotation = Quaternion.LookRotation(dir);
		
		timeFire = Time.time;
		isFired = true;

		if (audio != null) {
			audio.Play();
		}
		
	}
	
	void Update () {
		if (isFired) {
			// Re-aiming each frame lets the spray track a moving owner, camera or target.
			updateSprayDir();
			myTransform.rotation = Quaternion.LookRotation(dir);
		}
	}

	void updateSprayDir() {
		// Fallback for owners that are not players: one unit ahead along the owner's facing.
		targetPos = actorOwner.myTransform.position + actorOwner.myTransform.forward;

		if (actorOwner.isPlayer()) {
			targetPos = CameraMgr.instance.camMain.transform.position + (CameraMgr.instance.camMain.transform.forward * 30f);

			if (actorOwner.asPlayer().actorTarget != null) {
				targetPos = actorOwner.asPlayer().actorTarget.myTransform.position + actorOwner.asPlayer().actorTarget.getCharacterController().center;
				// A 2 unit tall target is aimed 0.4 above its controller centre.
				targetPos.y += (actorOwner.asPlayer().actorTarget.getCharacterController().bounds.size.y * 0.2f);
			}
		}
		
		dir = targetPos - myTransform.position;
		
		dir = dir.normalized;
		
	}

	void OnTriggerEnter(Collider other) {
		handleTrigger(other, false);
	}

	void OnTriggerStay(Collider other) {
		if (isContinuous) {
			handleTrigger(other, true);
		}
	}

	void OnTriggerExit(Collider other) {
		handleTriggerExit(other);
	}
	
	protected void handleTrigger(Collider other, bool isStay) {
		if (!isFired) {
			return;
		}
		if (actorOwner == null) {
			return;
		}
		
		if (other.gameObject == actorOwner.gameObject) {
			return;
		}
		GameActor actorHit = null;
		
		print ("projectile "+gameObject.name+" hit: "+other.gameObject.name+" root object: "+ObjectPoolMgr.findRootObject(other.gameObject).name);
		// World hits pass the object to onTriggerEffect and leave actorHit null, so they also
		// reach the log below.
		if (other.gameObject.layer == MyGameMgr.LAYER_WORLD || other.gameObject.layer == MyGameMgr.LAYER_WORLD_OBJECT || (affectWorldPhysics && other.gameObject.layer == MyGameMgr.LAYER_WORLD_PHYSICS)) {
			gameEffect.onTriggerEffect(other.gameObject);
		}
		else {
			// Enter and stay read the actor from the collider's root transform on every non-world
			// layer.
			actorHit = other.transform.root.GetComponent<GameActor>();
		}
		
		if (actorHit != null) {
			if (actorHit == actorOwner) {
				return;
			}
			
			// Only actors whose layer is in the owner's weapon effect list receive the effect, and
			// the spray keeps going after any hit.
			if (actorOwner.getWeaponEffectLayerList().containsLayer(actorHit.gameObject.layer)) {
				gameEffect.onTriggerEffectActor(actorHit);				
			}
		}
		else {
			print ("could not find actor to hit on object: "+other.gameObject.name);
		}
	}
	
	/// <summary>
	/// Unlike handleTrigger, this does not check isFired, so removals still happen after the spray
	/// stops.
	/// </summary>
	protected void handleTriggerExit(Collider other) {
		if (actorOwner == null) {
			return;
		}
		
		if (other.gameObject == actorOwner.gameObject) {
			return;
		}
		GameActor actorHit = null;

		if (other.gameObject.layer == MyGameMgr.LAYER_WORLD || other.gameObject.layer == MyGameMgr.LAYER_WORLD_OBJECT) {
			// World objects get the removal call that pairs with onTriggerEffect on enter.
			gameEffect.onTriggerEffectRemove(other.gameObject);
		}
		else if (other.gameObject.layer == MyGameMgr.LAYER_NPC_MODEL) {
			// Exit uses a different actor lookup from enter: it looks on the root only for the
			// collider's NPC model layer and otherwise on the collider itself.
			actorHit = other.transform.root.GetComponent<GameActor>();
		}
		else {
			actorHit = other.GetComponent<GameActor>();
		}
		
		if (actorHit != null) {
			if (actorHit == actorOwner) {
				return;
			}
			
			if (actorOwner.getWeaponEffectLayerList().containsLayer(actorHit.gameObject.layer)) {
				// Pairs with onTriggerEffectActor, so an actor that leaves the spray can have the
				// effect taken off.
				gameEffect.onTriggerEffectActorRemove(actorHit);				
			}
		}
	}
	
	public void createHitEffect(Transform tHit, Vector3 hitPos, float duration) {
		if (prefabHitEffect != null) {
			GameObject objHit = ObjectPoolMgr.instance.retrieveObject(prefabHitEffect.name);
			objHit.transform.position = hitPos;
			objHit.transform.parent = tHit;
			// Unlike the projectile versions, the spray's hit effect plays its own audio as it is
			// placed.
			if (objHit.audio != null) {
				objHit.audio.Play();
			}
			ObjectPoolMgr.instance.returnObjectSaveParent(objHit, duration, duration * 0.5f);
		}
	}

}
