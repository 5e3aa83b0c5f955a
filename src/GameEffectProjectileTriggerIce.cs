/*
 * Flies like a straight trigger projectile, but freezes the actor it hits. configure must run
 * first and ensures pools for both the hit and the shatter effects. A world or world object hit
 * spawns a hit effect, calls onTriggerEffect on that object and returns the projectile after 4
 * seconds. An actor hit applies the effect, then runs a coroutine on this component that hits the
 * actor, spawns a shatter effect and after 0.1 seconds puts it into the FREEZE state; the
 * projectile is held back from the pool for freezeTargetDuration plus one second. Dead, frozen or
 * owner actors are ignored, and the flight goes on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/*
 * Special effect for ice that freezes the actors it hits.
 * */
public class GameEffectProjectileTriggerIce : MonoBehaviour {
	public float speed = 5f;
	public float duration = 3f;
	public float freezeTargetDuration = 3f;
	public GameObject prefabHitEffect;
	public GameObject prefabIceShatterEffect;
	public Material matIce;
	protected Material matSaved;

	protected GameObject objRoot;
	protected GameActor actorOwner;	
	protected GameEffect gameEffect;
	protected Vector3 dir;
	protected bool isFired;
	protected float timeFire;
	protected bool usePhysics;
	protected Transform myTransform;

	void Awake() {
		myTransform = transform;
		// Decided once from the prefab, before onActivate changes isKinematic.
		usePhysics = !rigidbody.isKinematic;
	}
	
	public void configure(GameActor owner, GameEffect gameEffect) {
		actorOwner = owner;		
		this.gameEffect = gameEffect;
		ObjectPoolMgr.instance.ensurePool(prefabHitEffect);
		ObjectPoolMgr.instance.ensurePool(prefabIceShatterEffect);
	}

	public void onActivate() {
		print("fired projectile: "+gameObject.name);
		objRoot = gameObject;
		myTransform = objRoot.transform;
		myTransform.parent = null;
		gameObject.layer = MyGameMgr.LAYER_PROJECTILE;

		// Replaced only by a player owner's target; a 2 unit tall target is aimed 0.4 above its
		// controller centre.
		Vector3 targetPos = CameraMgr.instance.camMain.transform.position + (CameraMgr.instance.camMain.transform.forward * 30f);

		if (actorOwner.isPlayer()) {
			if (actorOwner.asPlayer().actorTarget != null) {
				targetPos = actorOwner.asPlayer().actorTarget.myTransform.position + actorOwner.asPlayer().actorTarget.getCharacterController().center;
				targetPos.y += (actorOwner.asPlayer().actorTarget.getCharacterController().bounds.size.y * 0.2f);
			}
		}

		dir = targetPos - myTransform.position;
		
		dir = dir.normalized;
		
		myTransform.rotation = Quaternion.LookRotation(dir);
		
		if (usePhysics) {
			rigidbody.isKinematic = false;
			rigidbody.useGravity = true;
			// The impulse sets a launch speed of speed divided by the body's mass.
			rigidbody.AddForce(dir * speed, ForceMode.Impulse);
		}
		
		timeFire = Time.time;
		isFired = true;

		if (audio != null) {
			audio.Play();
		}
		
	}
	// Update is called once per frame
	void Update () {
		if (isFired) {
			if (rigidbody.isKinematic) {
				myTransform.position = myTransform.position + (dir * speed * Time.deltaTime);
			}

			// Once duration has passed, the projectile goes back to the pool with no delay.
			if (Time.time - timeFire > duration) {
				resetProjectile(0f);
			}
		}
	}

	void OnTriggerEnter(Collider other) {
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
		if (other.gameObject.layer == MyGameMgr.LAYER_WORLD || other.gameObject.layer == MyGameMgr.LAYER_WORLD_OBJECT) {
			// The hit effect is placed at the projectile's own position, since a world collider
			// has no actor centre to aim at.
			createHitEffect(other.gameObject.transform, myTransform.position, 2f);
			gameEffect.onTriggerEffect(other.gameObject);
			resetProjectile(4f);
			return;
		}
		else if (other.gameObject.layer == MyGameMgr.LAYER_NPC_MODEL) {
			actorHit = ObjectPoolMgr.findRootObject(other.gameObject).GetComponent<GameActor>();
		}
		else {
			actorHit = other.GetComponent<GameActor>();
		}

		if (actorHit != null) {
			if (actorHit == actorOwner) {
				return;
			}

			if (actorHit.isDead()) {
				return;
			}
			
			// Skipping frozen actors keeps one freeze from being restarted by a second projectile,
			// which flies on past them.
			if (actorHit.isFrozen()) {
				return;
			}
			
			if (actorOwner.getWeaponEffectLayerList().containsLayer(actorHit.gameObject.layer)) {
				gameEffect.onTriggerEffectActor(actorHit);				
				createHitEffect(actorHit.myTransform, actorHit.myTransform.position + Vector3.up, 2f);
				doFreeze(actorHit);
				// The return delay outlasts the 0.1 second wait in runFreeze and the freeze
				// itself; with the default of 3 it is 4 seconds.
				resetProjectile(freezeTargetDuration + 1f);
			}
			else {
				// Actors outside the owner's weapon effect list end the flight without being
				// frozen.
				resetProjectile(1f);
			}
		}
		else {
			print ("could not find actor to hit!");
		}
	}
	
	public void createHitEffect(Transform tHit, Vector3 hitPos, float duration) {
		if (prefabHitEffect != null) {
			GameObject objHit = ObjectPoolMgr.instance.retrieveObject(prefabHitEffect.name);
			objHit.transform.position = hitPos;
			objHit.transform.parent = tHit;
			ObjectPoolMgr.instance.returnObjectSaveParent(objHit, duration, duration * 0.5f);
		}
	}

	public void resetProjectile(float returnDelay) {
		isFired = false;

		if (!rigidbody.isKinematic) {
			rigidbody.velocity = Vector3.zero;
			rigidbody.angularVelocity = Vector3.zero;
			rigidbody.useGravity = false;
			rigidbody.isKinematic = false;
		}
		// Half of returnDelay is passed as the last argument, so 4 gives 4 and 2.
		ObjectPoolMgr.instance.returnObjectSaveParent(gameObject, returnDelay, returnDelay * 0.5f);
	}

	protected void doFreeze(GameActor actorHit) {
		// Particles on the projectile are switched off while it lingers, so the frozen hit does
		// not keep showing the flying effect.
		GameUtil.disableAllParticleEffects(gameObject);

		StartCoroutine(runFreeze(actorHit));
	}
		
	IEnumerator runFreeze(GameActor actorHit) {
		// Actors without a state manager get neither the hit, the shatter nor the freeze.
		if (actorHit.getStateMgr() != null) {
			actorHit.onHitAbility(actorOwner, -10, 5f);

			GameObject objShatter = ObjectPoolMgr.instance.retrieveObject(prefabIceShatterEffect.name);
			objShatter.transform.position = actorHit.myTransform.position + actorHit.getCharacterController().center;
			// Unlike the hit effect, the shatter effect is not parented and stays where it was
			// spawned.
			ObjectPoolMgr.instance.returnObject(objShatter, 2f, 1f);

			yield return new WaitForSeconds(0.1f);

			//check again incase it died from the initial impact
			if (!actorHit.isDead()) {
				ActorStateDataSimple stateData = new ActorStateDataSimple();
				// The state data carries the freeze length and this component to the FREEZE state;
				// it is set before readyState is called.
				stateData.fData = freezeTargetDuration;
				stateData.comp = this;
				actorHit.getStateMgr().setStateData(ActorState.StateId.FREEZE, stateData);
				actorHit.getStateMgr().readyState(ActorState.StateId.FREEZE);
			}
		}
		yield return null;
	}
}
