using UnityEngine;

/// <summary>
/// Projectile fired by a ranged or magic weapon: it flies from where the weapon holds it toward the
/// owner's target (the camera's aim for the player without a target), and its trigger hands what
/// it touches to processHit. A hit actor on the owner's weapon effect layers takes the weapon's
/// hit; scenery stops it, and a world target there counts the hit. It goes back to its pool when it hits or after duration seconds.
/// </summary>
public class GameTriggerProjectile : MonoBehaviour
{
	public float speed = 30.0f;
	public float duration = 3.0f;

	protected Transform myTransform;
	protected ActorWeapon weapon;
	protected GameActor actorOwner;
	protected GameObject objRoot;
	protected Vector3 dir;
	protected bool isFired;
	protected float timeFire;

	void Awake()
	{
		myTransform = transform;
	}

	public void configure(ActorWeapon weapon)
	{
		this.weapon = weapon;
		actorOwner = weapon.actor;
	}

	public void onFire(ActorWeapon weapon, GameObject objProjectile)
	{
		configure(weapon);
		objRoot = objProjectile;
		objRoot.transform.parent = null;

		Vector3 targetPos = myTransform.position + actorOwner.myTransform.forward * 30.0f;
		if (actorOwner.isPlayer())
			targetPos = CameraMgr.instance.camMain.transform.position + CameraMgr.instance.camMain.transform.forward * 30.0f;
		GameActor target = actorOwner.getPreferredTarget();
		if (target != null)
			targetPos = target.myTransform.position + target.getCharacterController().center;

		dir = (targetPos - myTransform.position).normalized;
		objRoot.transform.rotation = Quaternion.LookRotation(dir);
		if (rigidbody != null && !rigidbody.isKinematic)
		{
			rigidbody.useGravity = true;
			rigidbody.AddForce(dir * speed, ForceMode.Impulse);
		}
		timeFire = Time.time;
		isFired = true;
	}

	void Update()
	{
		if (!isFired)
			return;
		if (rigidbody == null || rigidbody.isKinematic)
			objRoot.transform.position += dir * speed * Time.deltaTime;
		if (Time.time - timeFire > duration)
			resetProjectile(0.0f);
	}

	void OnTriggerEnter(Collider other)
	{
		if (isFired)
			processHit(other, myTransform.position);
	}

	protected virtual void processHit(Collider other, Vector3 hitPos)
	{
		if (actorOwner == null || other.gameObject == actorOwner.gameObject)
			return;
		if (other.gameObject.layer == MyGameMgr.LAYER_WORLD || other.gameObject.layer == MyGameMgr.LAYER_WORLD_OBJECT)
		{
			WorldTarget wt = other.GetComponent<WorldTarget>();
			if (wt != null)
				wt.onHit(hitPos, weapon.getItemDefWeapon().damageType);
			weapon.createHitEffect(hitPos, 2.0f);
			resetProjectile(1.0f);
			return;
		}
		GameActor actorHit = other.transform.root.gameObject.GetComponent<GameActor>();
		if (actorHit != null && actorHit != actorOwner && actorOwner.getWeaponEffectLayerList().containsLayer(actorHit.gameObject.layer))
		{
			weapon.onHit(actorHit, hitPos);
			resetProjectile(1.0f);
		}
	}

	/// <summary>
	/// Stops the projectile and returns it to its pool after returnDelay seconds.
	/// </summary>
	public void resetProjectile(float returnDelay)
	{
		isFired = false;
		if (rigidbody != null && !rigidbody.isKinematic)
		{
			rigidbody.velocity = Vector3.zero;
			rigidbody.angularVelocity = Vector3.zero;
			rigidbody.useGravity = false;
		}
		ObjectPoolMgr.instance.returnObjectSaveParent(objRoot != null ? objRoot : gameObject, returnDelay, returnDelay * 0.5f);
	}
}
