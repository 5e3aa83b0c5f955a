/*
 * Fires a pooled projectile from its owner toward the player's locked target, or toward a point 30
 * units along the main camera's view, and applies the owning GameEffect to actors it touches.
 * configure must run before onActivate, because activation and trigger handling read the owner and
 * effect it stores. A kinematic body is moved in Update and eased toward the world height under
 * it; a non-kinematic one gets a single impulse and gravity. After duration seconds the object
 * returns to the pool, and hits do not end its flight, so one shot can affect several actors.
 */
using UnityEngine;

/*
 * Same as the trigger version but follows the height of the ground while it flies.
 * */
public class GameEffectProjectileGroundTrigger : MonoBehaviour {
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
		// A body left non-kinematic in the prefab marks a physics-driven projectile; the flag is
		// read once here, before onActivate can change isKinematic.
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

		// Default aim point, replaced only when the owner is a player with a target; a target
		// whose controller is 2 units tall is aimed 0.4 above its controller centre.
		Vector3 targetPos = CameraMgr.instance.camMain.transform.position + (CameraMgr.instance.camMain.transform.forward * 30f);

		if (actorOwner.isPlayer()) {
			if (actorOwner.asPlayer().actorTarget != null) {
				targetPos = actorOwner.asPlayer().actorTarget.myTransform.position + actorOwner.asPlayer().actorTarget.getCharacterController().center;
				targetPos.y += (actorOwner.asPlayer().actorTarget.getCharacterController().bounds.size.y * 0.2f);
			}
		}
		
		// Normalized so speed alone sets both the distance per second and the size of the impulse.
		dir = targetPos - myTransform.position;
	
		dir = dir.normalized;
		
		myTransform.rotation = Quaternion.LookRotation(dir);
		
		if (usePhysics) {
			rigidbody.isKinematic = false;
			rigidbody.useGravity = true;
			// An impulse changes momentum at once, so the launch speed is speed divided by the
			// body's mass.
			rigidbody.AddForce(dir * speed, ForceMode.Impulse);
		}
		
		// Start of the lifetime that Update compares against duration.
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
				Vector3 nextPos = myTransform.position + (dir * speed * Time.deltaTime);
				float height;
				// If no ground height is found under nextPos, the projectile does not move that
				// frame.
				if (MyGameMgr.getInstance().getWorldHeight(nextPos, out height)) {
					// Eases the height instead of snapping it: at 60 frames per second t is about
					// 0.05, so going from y 2 over ground at 0 gives a next y of 1.9.
					nextPos.y = Mathf.Lerp(myTransform.position.y, height, 3f * Time.deltaTime);
					myTransform.position = nextPos;
				}
			}
			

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
		// World and world object layers leave actorHit null, so such hits only reach the log
		// below.
		if (other.gameObject.layer == MyGameMgr.LAYER_WORLD || other.gameObject.layer == MyGameMgr.LAYER_WORLD_OBJECT) {
		}
		else if (other.gameObject.layer == MyGameMgr.LAYER_NPC_MODEL) {
			// For the NPC model layer, the actor is read from the object that findRootObject
			// returns, not from the collider itself.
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
			else if (actorOwner.getWeaponEffectLayerList().containsLayer(actorHit.gameObject.layer)) {
				gameEffect.onTriggerEffectActor(actorHit);				
				createHitEffect(actorHit.myTransform, actorHit.myTransform.position + Vector3.up, 2f);
			}
		}
		else {
			print ("could not find actor to hit!");
		}
	}

	public void createHitEffect(Transform tHit, Vector3 hitPos, float duration) {
		if (prefabHitEffect != null) {
			// The effect is parented to the struck transform so it follows it, and it is returned
			// with half of duration as the last argument; a duration of 2 passes 2 and 1.
			GameObject objHit = ObjectPoolMgr.instance.retrieveObject(prefabHitEffect.name);
			objHit.transform.position = hitPos;
			objHit.transform.parent = tHit;
			ObjectPoolMgr.instance.returnObjectSaveParent(objHit, duration, duration * 0.5f);
		}
	}

	public void resetProjectile(float returnDelay) {
		// Clearing isFired first stops Update and OnTriggerEnter from acting while the object
		// waits out returnDelay.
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
