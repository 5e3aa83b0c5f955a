using System;
using UnityEngine;

/// <summary>
/// Ranged weapon: mounts a pooled projectile on mountAmmo, fires it on release and plays aim, hold
/// and shoot animations.
/// </summary>
public class ActorWeaponRange : ActorWeapon {
	
	public string animNameReady = "aim";
	public string animNameHold = "aimhold";
	public string animNameShoot = "shoot";

	public GameObject shootEffectPrefab;
	public Transform tShootEffect;
	
	public AudioClip soundReady;
	public float soundReadyDelay;
	
	public float maxRange = 30.0f;
	public float zoomFOV = 60.0f;
	
	public bool showAmmo;	
	public Transform mountAmmo;

	// Currently instantiated projectile
	protected GameObject objProjectile;
	protected GameTriggerProjectile projectile;
	
	public ActorWeaponRange() {
	}
	private void Awake() {
		
		myTransform = transform;
		// Without a mount point the projectile spawns at the weapon itself.
		if ( mountAmmo == null ) {
			mountAmmo = transform;
		}
	}

	//===================================
	// ActorWeapon methods
	//===================================
	
	
	public override Attribute.AttributeId getCoreAttributeId() {
		return Attribute.AttributeId.AGILITY;
	}

	public override Attribute.AttributeId getBonusAttributeId() {
		return Attribute.AttributeId.RANGE_DAMAGE_BONUS;
	}
	
	public override WeaponType getWeaponType() {
		return WeaponType.RANGED;
	}

	/// <summary>
	/// Each pool is created only if no pool of that name exists yet, so re-equipping or sharing
	/// prefabs never makes duplicates. Projectiles start with five per pool, effects with four.
	/// </summary>
	protected void createPools() {
		
		if ( hitEffectPrefab != null && !ObjectPoolMgr.instance.hasPool( hitEffectPrefab.name ) ) {
			
			// Create it on start.
			// Size the object pool according to what is currently supported.
			ObjectPool hitEffectPool = ObjectPoolMgr.instance.createObjectPool( hitEffectPrefab.name, hitEffectPrefab, 4 );
			hitEffectPool.autoExpand = true;
			hitEffectPool.reset();
		}
		if ( hitWorldPrefab != null && !ObjectPoolMgr.instance.hasPool( hitWorldPrefab.name ) ) {
			
			// Create it on start.
			// Size the object pool according to what is currently supported.
			ObjectPool hitEffectPool = ObjectPoolMgr.instance.createObjectPool( hitWorldPrefab.name, hitWorldPrefab, 4 );
			hitEffectPool.autoExpand = true;
			hitEffectPool.reset();
		}

		
		if ( shootEffectPrefab != null && !ObjectPoolMgr.instance.hasPool( shootEffectPrefab.name ) ) {
			
			// Create it on start.
			// Size the object pool according to what is currently supported.
			ObjectPool shootEffectPool = ObjectPoolMgr.instance.createObjectPool( shootEffectPrefab.name, shootEffectPrefab, 4 );
			shootEffectPool.autoExpand = true;
			shootEffectPool.reset();
		}
		
		if ( projectilePrefab != null && !ObjectPoolMgr.instance.hasPool( projectilePrefab.name ) ) {
			
			// Create it on start.
			// Size the object pool according to what is currently supported.
			ObjectPool projectilePool = ObjectPoolMgr.instance.createObjectPool( projectilePrefab.name, projectilePrefab, 5 );
			projectilePool.autoExpand = true;
			projectilePool.reset();
		}
	}
		
	// Called when weapon is equipped
	public override void configure( GameActor actorOwner ) {
		
		actor = actorOwner;
		
		createPools();
	
		// Configure the animation layers
		if ( animation != null ) {
			// Idle and hold loop on layer 0 while ready and shoot play once on layer 1, so the
			// one-shot clips overlay the looping ones.
			if ( animation[GameModel.ANIM_IDLE] != null ) {
				animation[GameModel.ANIM_IDLE].layer = 0;
				animation[GameModel.ANIM_IDLE].wrapMode = WrapMode.Loop;
			}				
			if ( animation[animNameReady] != null ) {
				animation[animNameReady].layer = 1;
				animation[animNameReady].wrapMode = WrapMode.Once;		
			}
			if ( animation[animNameHold] != null ) {
				animation[animNameHold].layer = 0;
				animation[animNameHold].wrapMode = WrapMode.Loop;
			}
			if ( animation[animNameShoot] != null ) {
				animation[animNameShoot].layer = 1;
				animation[animNameShoot].wrapMode = WrapMode.Once;
			}			
		}
		
	}
	public void createProjectile() {
		
		// Create projectile. Keep reference to it since we will already be in its scene waiting ready to fire.
		objProjectile = ObjectPoolMgr.instance.retrieveObject( getProjectilePoolName() );
		objProjectile.transform.position = mountAmmo.position;
		objProjectile.transform.rotation = mountAmmo.rotation;
		// Parenting to the mount keeps a shown projectile following the weapon until it is fired.
		objProjectile.transform.parent = mountAmmo;

		MountInfo.configureIfExists( objProjectile );
	
		// Gravity is turned off only for non-kinematic bodies so the projectile does not drop
		// while held.
		if ( !objProjectile.rigidbody.isKinematic ) {
			objProjectile.rigidbody.useGravity = false;
		}
		
		// The projectile component may sit on a child of the pooled object.
		projectile = (GameTriggerProjectile)objProjectile.GetComponentInChildren( typeof(GameTriggerProjectile) );
		projectile.configure( this );
		
	}
		
	// Called when weapon is prepared. Usually comes before time consuming actions like drawing back, charging up, etc.
	public override void onReady() {
		
		if ( projectilePrefab == null ) {
			return;
		}
		
		// Play 'draw' and 'hold' animation
		if ( animation != null ) {
			if ( animation[animNameReady] != null ) {
				animation.CrossFade( animNameReady, 0.05f );
			}
			if ( animation[animNameHold] != null ) {
				animation.CrossFade( animNameHold, 0.05f );
			}
		}
		
		//----------------
		// Projectile, create it
		//----------------
		if ( showAmmo ) {	
			createProjectile();
		}
		
		
		//----------------
		// Sound
		//----------------
		if ( audio != null && soundReady != null ) {
			audio.clip = soundReady;
			audio.Play( GameUtil.getAudioDelay( soundReadyDelay ) );
		}
	}

		
	// Called when no longer preparing to fire
	public override void onRelease() {
		
		if ( projectilePrefab == null ) {
			return;
		}

		// This keeps exactly one projectile created per fire whichever way showAmmo is set.
		if ( !showAmmo ) {
			createProjectile();

		}
		

		// Release projectile
		projectile.onFire( this, objProjectile );
	
		// Play 'shoot' animation
		if ( animation != null ) {
			if ( animation[animNameShoot] != null ) {
				animation.CrossFade( animNameShoot, 0.05f );
			}
			if ( animation[GameModel.ANIM_IDLE] != null ) {
				// Shoot fades in on layer 1 while idle fades back in on layer 0 beneath it.
				animation.CrossFade( GameModel.ANIM_IDLE );
			}
		}
		
		// Create muzzle flash
		if ( shootEffectPrefab != null ) {
			GameObject objShootEffect = ObjectPoolMgr.instance.retrieveObject( shootEffectPrefab.name );
			objShootEffect.transform.position = tShootEffect.position;
			objShootEffect.transform.rotation = tShootEffect.rotation;
			// The muzzle flash is returned to its pool after a short delay.
			ObjectPoolMgr.instance.returnObject( objShootEffect, 1.0f, 0.5f );
		}
		
		// Prepare for the next time fired
		onActivateWeapon();
	}
	
	public override void onReset() {
		if ( projectile != null ) {
			projectile.resetProjectile( 0.0f );
		}
	}
}
