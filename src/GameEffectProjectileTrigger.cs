/*
 * Fires a pooled projectile in a straight line toward the player's locked target, or toward a
 * point 30 units along the main camera's view, and applies the owning GameEffect to the first
 * actor it touches. configure has to run before onActivate, which reads the stored owner.
 * Kinematic bodies are moved each frame in Update, and non-kinematic ones get one impulse and
 * gravity. Finding any actor other than the owner ends the flight with a one-second return delay,
 * whether or not the effect applies; world hits do not end it, and otherwise the projectile
 * returns when duration runs out.
 */
using UnityEngine;
/*
 * Projectile that flies toward the target and uses a trigger to apply its effect to the actors it hits.
 * */
public class GameEffectProjectileTrigger : MonoBehaviour {
	public float speed = 5f;
	public float duration = 3f;
	public GameObject prefabHitEffect;
	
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
		// Read once before onActivate sets isKinematic, so the prefab setting alone picks physics
		// or per-frame movement.
		usePhysics = !rigidbody.isKinematic;
	}
	
	public void configure(GameActor owner, GameEffect gameEffect) {
		actorOwner = owner;
		this.gameEffect = gameEffect;
		ObjectPoolMgr.instance.ensurePool(prefabHitEffect);
	}
	
	public void onActivate() {
		print("fired projectile: "+gameObject.name);
		objRoot = gameObject;
		myTransform = objRoot.transform;
		myTransform.parent = null;
		gameObject.layer = MyGameMgr.LAYER_PROJECTILE;
		
		// Used unless the player owner has a target; a 2 unit tall target is aimed 0.4 above its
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
			// With a unit dir, the launch speed is speed divided by the rigidbody's mass.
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
				// Straight-line movement of speed units per second along the direction fixed at
				// activation.
				myTransform.position = myTransform.position + (dir * speed * Time.deltaTime);
			}
			
			// A zero delay returns the object to the pool right away once its lifetime is over.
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
		}
		else if (other.gameObject.layer == MyGameMgr.LAYER_NPC_MODEL) {
			// NPC model colliders are resolved to the GameActor on the object that findRootObject
			// returns.
			actorHit = ObjectPoolMgr.findRootObject(other.gameObject).GetComponent<GameActor>();
		}
		else {
			actorHit = other.GetComponent<GameActor>();
		}
		
		if (actorHit != null) {
			if (actorHit == actorOwner) {
				return;
			}
			
			// Actors on a layer outside the owner's weapon effect list still stop the projectile,
			// but get no effect.
			if (actorOwner.getWeaponEffectLayerList().containsLayer(actorHit.gameObject.layer)) {
				gameEffect.onTriggerEffectActor(actorHit);				
				createHitEffect(actorHit.myTransform, actorHit.myTransform.position + Vector3.up, 2f);
				resetProjectile(1f);
			}
			else {
				resetProjectile(1f);
			}
		}
		else {
			print ("could not find actor to hit!");
		}
	}
	
	public void createHitEffect(Transform tHit, Vector3 hitPos, float duration) {
		if (prefabHitEffect != null) {
			// Parented to the struck transform so it follows it; a duration of 2 passes 2 and 1 to
			// the pool.
			GameObject objHit = ObjectPoolMgr.instance.retrieveObject(prefabHitEffect.name);
			objHit.transform.position = hitPos;
			objHit.transform.parent = tHit;
			ObjectPoolMgr.instance.returnObjectSaveParent(objHit, duration, duration * 0.5f);
		}
	}
	
	public void resetProjectile(float returnDelay) {
		// Cleared first so no trigger or timeout acts again during the return delay.
		isFired = false;
		
		if (!rigidbody.isKinematic) {
			rigidbody.velocity = Vector3.zero;
			rigidbody.angularVelocity = Vector3.zero;
			rigidbody.useGravity = false;
			rigidbody.isKinematic = false;
		}
		ObjectPoolMgr.instance.returnObjectSaveParent(gameObject, returnDelay, returnDelay * 0.5f);
	}
}
