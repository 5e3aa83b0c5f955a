/*
 * Component that carries the alternate hit-effect, world-hit and projectile prefabs an enhancement
 * supplies to ActorWeapon. On Awake it makes sure ObjectPoolMgr has a pool for each assigned
 * prefab, keyed by the prefab's name. The getters return that same name, so ActorWeapon can
 * retrieve pooled objects by it. An unassigned prefab yields null, which makes ActorWeapon fall
 * back to its own prefab.
 */
using UnityEngine;

//************************************************
// class for enhancing base items (weapons, armor) with magic or modifying properties
// used when creating loot instance
//************************************************

public class ActorWeaponEnhancement : MonoBehaviour {
    public GameObject hitEffectPrefab;
    public GameObject hitWorldPrefab;
    public GameObject projectilePrefab;

    public Color enhanceColor = Color.white;

    void Awake() {
        createPools();
    }

    protected void createPools() {
        // An existing pool is skipped, so enhancements sharing a prefab share one pool; new pools
        // start with 4 objects (5 for projectiles) and grow on demand.
        if( hitEffectPrefab != null && !ObjectPoolMgr.instance.hasPool( hitEffectPrefab.name ) ) {
            ObjectPool pool = ObjectPoolMgr.instance.createObjectPool( hitEffectPrefab.name, hitEffectPrefab, 4 );
            pool.autoExpand = true;
            pool.reset();
        }
        if( hitWorldPrefab != null && !ObjectPoolMgr.instance.hasPool( hitWorldPrefab.name ) ) {
            ObjectPool pool = ObjectPoolMgr.instance.createObjectPool( hitWorldPrefab.name, hitWorldPrefab, 4 );
            pool.autoExpand = true;
            pool.reset();
        }
        if( projectilePrefab != null && !ObjectPoolMgr.instance.hasPool( projectilePrefab.name ) ) {
            ObjectPool pool = ObjectPoolMgr.instance.createObjectPool( projectilePrefab.name, projectilePrefab, 5 );
            pool.autoExpand = true;
            pool.reset();
        }
    }

    /// <summary>
    /// The item argument is not read; the result depends only on the prefab.
    /// </summary>
    public string getHitEffectPoolName( ItemInstance item ) {
        if( hitEffectPrefab == null ) {
            return null;
        }
        else {
            return hitEffectPrefab.name;
        }
    }

    public string getHitWorldPoolName( ItemInstance item ) {
        if( hitWorldPrefab == null ) {
            return null;
        }
        else {
            return hitWorldPrefab.name;
        }
    }

    public string getProjectilePoolName( ItemInstance item ) {
        if( projectilePrefab == null ) {
            return null;
        }
        else {
            return projectilePrefab.name;
        }
    }
}
