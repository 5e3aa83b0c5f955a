/*
 * Base weapon component held by a GameActor. It stores the item instance and definition given to
 * setItemInstanceWeapon, supplies melee defaults that subclasses override, rolls damage and spawns
 * pooled hit effects. Each pool name for hit effects, world hits and projectiles comes from the
 * item's enhancement first. If the enhancement gives none, the name falls back to this component's
 * own prefab, so weapon and enhancement draw from the same ObjectPoolMgr pools keyed by prefab
 * name. setItemInstanceWeapon must run before calcDamage or any pool-name getter, because they
 * read its fields without null checks.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActorWeapon : MonoBehaviour
{
	public enum WeaponType
	{
		MELEE,
		
		RANGED,
		
		MAGIC
	}
	
    /// <summary>
    /// Owner of the weapon; onActivateWeapon checks whether it is the player before logging an
    /// expired enchantment.
    /// </summary>
    public GameActor actor;
    public ActorWeaponEnhancement weaponEnhancement;

    public GameObject hitEffectPrefab;
    public GameObject hitWorldPrefab;
    public GameObject projectilePrefab;

    public float	knockbackPower = 5.0f;
    public float knockdownBaseChance;
    public float cameraShakePower;
    public float cameraShakeDuration;
    public float 	delayMove = 0.6f;
	
	public Renderer renderEnhancement;
	
    protected Transform		myTransform;
	protected ItemInstance	itemInstanceWeapon;
    protected ItemDefWeapon itemDefWeapon;
	/// <summary>
	/// Reused scratch list for expired enhancements; it is cleared before and after each use, so it
	/// holds nothing between calls.
	/// </summary>
	protected List<ItemEnhancement>	listRemove = new List<ItemEnhancement>();
	
	void Awake() {
		myTransform = transform;
	}
	
	public void setItemInstanceWeapon( ItemInstance item, ItemDefWeapon def ) {
		itemInstanceWeapon = item;
        itemDefWeapon = def;
	}
	
    public ItemDefWeapon getItemDefWeapon() {
        return itemDefWeapon;
    }
	
	public virtual WeaponType getWeaponType() {
		return WeaponType.MELEE;
	}
	
    public virtual void configure( GameActor actorOwner ) {
    }

	public virtual void onSwing() {
	}
	
	public virtual void onReady() {
	}
	
	public virtual void onRelease() {
    }

    public virtual void onReset() {
    }
	
	/// <summary>
	/// The hit actor is notified first; a null actor skips that step but still gets a 2-second hit
	/// effect at hitPos.
	/// </summary>
	public virtual void onHit( GameActor actorHit, Vector3 hitPos ) {
		if( actorHit != null ) {
            actorHit.onHit(this);
		}
        createHitEffect( hitPos, 2.0f );
	}
    
    /// <summary>
    /// Spawns only when this weapon has its own hitEffectPrefab, although the pool name may come
    /// from the enhancement; with duration 2.0 the effect is returned with timings 2.0 and 1.0.
    /// </summary>
    public void createHitEffect( Vector3 hitPos, float duration ) {
        if( hitEffectPrefab != null ) {
            GameObject effect = ObjectPoolMgr.instance.retrieveObject( getHitEffectPoolName() );
            effect.transform.position = hitPos;
            ObjectPoolMgr.instance.returnObject( effect, duration, duration * 0.5f );
        }
    }

    /// <summary>
    /// This overload uses the given pool name directly and does no prefab check.
    /// </summary>
    public void createHitEffect( string poolName, Vector3 hitPos, float duration ) {
            GameObject effect = ObjectPoolMgr.instance.retrieveObject( poolName );
            effect.transform.position = hitPos;
            ObjectPoolMgr.instance.returnObject( effect, duration, duration * 0.5f );
    }
	
    public virtual int calcDamage() {
        // Random.Range with ints excludes the upper bound, so the +1 makes the max reachable: if
        // the min is 8 and the max is 12, Range(8, 13) yields 8 through 12.
        return Random.Range( MyGameMgr.getMinValue( itemDefWeapon.power, itemDefWeapon.variance ), MyGameMgr.getMaxValue( itemDefWeapon.power, itemDefWeapon.variance ) + 1 );
    }
	
	// the attribute that effects this weapon's damage
	// should be overridden
	public virtual Attribute.AttributeId getCoreAttributeId() {
		return Attribute.AttributeId.STRENGTH;
	}
    public virtual Attribute.AttributeId getBonusAttributeId() {
        return Attribute.AttributeId.MELEE_DAMAGE_BONUS;
    }
	
    /// <summary>
    /// Returns the enhancement's name when it is non-null, otherwise this weapon's prefab name,
    /// otherwise null; it logs which case applied.
    /// </summary>
    public string getHitEffectPoolName() {
		// check enhancement if available
        if( itemInstanceWeapon.getActorWeaponEnhancement() != null ) {
            string ret = itemInstanceWeapon.getActorWeaponEnhancement().getHitEffectPoolName( itemInstanceWeapon );
            if( ret != null ) {
                print( "Using hit effect pool from enhancement: " + ret );
				return ret;
			}
			else {
				print( "***** enchantment hit effect pool is null: " + itemInstanceWeapon.def.name );
			}
		}
		
		// default
		if( hitEffectPrefab != null ) {
            return hitEffectPrefab.name;
		}
		else {
			return null;
		}
	}
	
    public string getHitWorldPoolName() {
		// check enhancement if available
        if( itemInstanceWeapon.getActorWeaponEnhancement() != null ) {
            string ret = itemInstanceWeapon.getActorWeaponEnhancement().getHitWorldPoolName( itemInstanceWeapon );
			if( ret != null ) {
				return ret;
			}
		}
		
		// default
		if( hitWorldPrefab != null ) {
            return hitWorldPrefab.name;
		}
		else {
			return null;
		}
	}
    
    public string getProjectilePoolName() {
		// check enhancement if available
        if( itemInstanceWeapon.getActorWeaponEnhancement() != null ) {
            string ret = itemInstanceWeapon.getActorWeaponEnhancement().getProjectilePoolName( itemInstanceWeapon );
			if( ret != null ) {
				return ret;
			}
		}
		
		// default
		if( projectilePrefab != null ) {
            return projectilePrefab.name;
		}
		else {
			return null;
		}
	}
	
    //*******************************************
    // instance methods
    //*******************************************

    protected void onActivateWeapon() {
        // A weapon with no enhancements has no charges to spend.
        if (itemInstanceWeapon.listEnhancements.Count < 1) {
            return;
        }
        listRemove.Clear();
        // remove 1 charge from all enhancements
        foreach( ItemEnhancement enhance in itemInstanceWeapon.listEnhancements ) {
            // Charges at zero or below are never counted down or removed here; a charge of 1 drops
            // to 0 and is queued for removal.
            if( enhance.currentCharges > 0 ) {
                enhance.currentCharges--;
                if( enhance.currentCharges == 0 ) {
                    // expired, remove after the loop so the iteration stays valid
                    listRemove.Add( enhance );
                }
            }
        }
        // Only one message is logged even if several enhancements expire at once, and only for the
        // player.
        if( actor.isPlayer() && listRemove.Count > 0 ) {
            GameEventLog.instance.onGameEvent( "Your enchantment expired." );
        }
        foreach( ItemEnhancement enhance in listRemove ) {
            itemInstanceWeapon.removeEnhancement( enhance );
        }
        listRemove.Clear();
    }

    protected void createPoolable( GameObject obj ) {
    }
}
