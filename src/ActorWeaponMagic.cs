/*
 * Magic weapon that reports MAGIC and draws damage from intellect and the magic damage bonus.
 * configure must run before use: it records the owning actor and creates the hit-effect and
 * projectile pools under the names ActorWeapon resolves. Each pre-created projectile in the pool
 * is handed this weapon. On release it fires a pooled GameTriggerProjectile when set to
 * Projectile, then spends enhancement charges. onHit notifies the actor and attaches a pooled
 * effect to it.
 */
using UnityEngine;

public class ActorWeaponMagic : ActorWeapon
{
	public enum MagicEffectType
	{
        Projectile,
		
		MeleeAttack,
		
		Spray,
		
		AOE,
		
		Self
	}

    /// <summary>
    /// Only Projectile makes onRelease fire anything; other values still spend charges.
    /// </summary>
    public MagicEffectType magicEffectType = MagicEffectType.Projectile;
	
    protected GameObject objProjectile;
    protected GameTriggerProjectile projectile;

    /// <summary>
    /// Caches the transform, which handleProjectile uses to place each projectile.
    /// </summary>
    void Awake() {
        myTransform = transform;
    }

    public override Attribute.AttributeId getBonusAttributeId() {
        return Attribute.AttributeId.MAGIC_DAMAGE_BONUS;
    }

    public override Attribute.AttributeId getCoreAttributeId() {
        return Attribute.AttributeId.INTELLECT;
    }
	
	public override WeaponType getWeaponType ()
	{
		return WeaponType.MAGIC;
	}

    public override void configure( GameActor actorOwner ) {
        actor = actorOwner;

        // set up hit effect and projectile pools
            if( hitEffectPrefab != null && !ObjectPoolMgr.instance.hasPool( getHitEffectPoolName() ) ) {
                ObjectPool pool = ObjectPoolMgr.instance.createObjectPool( getHitEffectPoolName(), hitEffectPrefab, 4 );
                pool.autoExpand = true;
                pool.reset();
            }
            if( projectilePrefab != null && !ObjectPoolMgr.instance.hasPool( getProjectilePoolName() ) ) {
                ObjectPool pool = ObjectPoolMgr.instance.createObjectPool( getProjectilePoolName(), projectilePrefab, 5 );
                // Every projectile component in each pre-created entry receives this weapon
                // through configure.
                foreach( ObjectPoolEntry entry in pool.list ) {
                    GameTriggerProjectile[] objs = entry.obj.GetComponentsInChildren<GameTriggerProjectile>();
                    for( int i = 0; i < objs.Length; ++i ) {
                        objs[i].configure( this );
                    }
                }
                pool.autoExpand = true;
                pool.reset();
            }
    }
	
	public override void onReady() {
	}
	
	public override void onRelease() {
        if( magicEffectType == MagicEffectType.Projectile ) {
            handleProjectile();
        }

        // Charges are spent on every release, after any projectile has been fired.
        onActivateWeapon();
    }

    protected void handleProjectile() {
        if( projectilePrefab == null ) {
            return;
        }
        // The projectile starts at the weapon's position and rotation; onFire gets both the weapon
        // and the pooled root object.
        objProjectile = ObjectPoolMgr.instance.retrieveObject( getProjectilePoolName() );
        projectile = objProjectile.GetComponentInChildren<GameTriggerProjectile>();

        objProjectile.transform.position = myTransform.position;
        objProjectile.transform.rotation = myTransform.rotation;

        // Fire the projectile; it decides what to do from here.
        projectile.onFire( this, objProjectile );
    }
	
    public override void onHit( GameActor actorHit, Vector3 hitPos ) {
        // actorHit must be non-null here; unlike the base version, this override does not check.
        actorHit.onHit( this );
        createMagicHitEffect( actorHit, hitPos );
	}
    
    public void createMagicHitEffect( GameActor actorHit, Vector3 hitPos ) {
        if( hitEffectPrefab != null ) {
            // attach to actor if not dead
            GameObject effect = ObjectPoolMgr.instance.retrieveObject( getHitEffectPoolName() );
            effect.transform.position = hitPos;
            // A dead actor leaves the effect at hitPos; a living one carries it along as a child.
            // The effect is returned with timings 2.0 and 1.0.
            if( !actorHit.isDead() ) {
                effect.transform.parent = actorHit.myTransform;
            }
            // disable after 2 seconds
            ObjectPoolMgr.instance.returnObjectSaveParent( effect, 2.0f, 1.0f );
        }
    }
}
