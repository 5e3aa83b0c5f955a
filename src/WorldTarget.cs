/*
 * Hittable world object that counts accepted hits, notifies its WorldTargetListener components and
 * can be destroyed after a set number of hits. onHit filters by damage type, records the hit,
 * tells listeners, plays a pooled effect and counts hitsToDestroy down. Reaching zero, or calling
 * forceDestroy, runs notifyDestroyed, which deactivates the object, plays the destroy effect,
 * wakes nearby rigidbodies and tells listeners. The destroyed flag and pose are saved to the data
 * table. At init level THREE they are restored and listeners get onWorldTargetRestore.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Position and damage type of one accepted hit.
/// </summary>
public class WorldTargetHitInfo
{
	public Vector3 pos;
	public ItemDef.DamageType damageType;
	
	public WorldTargetHitInfo(Vector3 pos, ItemDef.DamageType damageType) {
		this.pos = pos;
		this.damageType = damageType;
	}
}

public class WorldTarget : GameBehaviourPersistent
{
	public bool sendMsg;
	public ItemDef.DamageType[] damageTypesRequired;
	public GameObject prefabEffectHit;
	public GameObject prefabEffectDestroy;
	public bool resetOnSceneChange = true;
	public bool restorePositionAndRotation = true;
	/// <summary>
	/// Any value of 0 or less makes the target indestructible; 3, for example, destroys it on the
	/// third accepted hit.
	/// </summary>
	public int hitsToDestroy = -1;
	public static string PROP_DESTROYED = "Destroy";
	public static string PROP_POS = "Pos";
	public static string PROP_ANGLES = "Angles";
	
	protected bool isDestroyed;
	protected List<WorldTargetHitInfo> listHits = new List<WorldTargetHitInfo>();
	protected List<WorldTargetListener> listeners = new List<WorldTargetListener>();
	
	private void Awake()
	{
		GameMgr.registerGameBehaviour(this);
		// A target saved as destroyed is disabled right away; onGameInit then skips the restore of
		// its pose but still tells listeners.
		if (MyGameMgr.globalState==MyGameMgr.GlobalState.PLAY) {
			// set default data
			DataTable dataTable = getDataTable();

			// check for destroyed
			if (canDestroy() && dataTable.getBool(PROP_DESTROYED, false)) {
				// Recursive deactivation also turns off every child.
				gameObject.SetActiveRecursively(false);
				isDestroyed = true;
			}
		}
	}
	
	public void addListener(WorldTargetListener listener) 
	{
		if (!listeners.Contains(listener)) {
			listeners.Add(listener);
		}
	}
	
	public bool canDestroy() 
	{
		if (hitsToDestroy>0) {
			return true;
		}
		return false;
	}
	
	public bool hasBeenDestroyed() 
	{
		return isDestroyed;
	}

	public override void onGameInit(InitLevel initLevel) 
	{
		// A destroyed target keeps its deactivated state: its pose is not restored, but listeners
		// are still told at level THREE.
		if (isDestroyed) {
			if (initLevel==InitLevel.THREE) {
				foreach (WorldTargetListener listener in listeners) {
					listener.onWorldTargetRestore();
				}
			}
			return;
		}
		
		if (initLevel==InitLevel.THREE) {
			restoreData();
		}
	}
	
	protected void restoreData() 
	{
		if (!hasDataTable()) {
			return;
		}
		DataTable dataTable = getDataTable();
		// Angles are read only when a position exists; storeData always writes the two together.
		if (restorePositionAndRotation && dataTable.hasKey(PROP_POS)) {
			Vector3 pos = dataTable.getVector3(PROP_POS);
			Vector3 rot = dataTable.getVector3(PROP_ANGLES);
			transform.position = pos;
			transform.rotation = Quaternion.Euler(rot);
		}

		foreach (WorldTargetListener listener in listeners) {
			listener.onWorldTargetRestore();
		}
	}
	
	public override void onGameSave() 
	{
		storeData();
	}
	
	public void storeData() 
	{
		if (!hasDataTable()) {
			return;
		}
		DataTable dataTable = getDataTable();
		// The table is cleared first, so only the three keys below remain.
		dataTable.clear();
		
		dataTable.setBool(PROP_DESTROYED, isDestroyed);
		dataTable.setVector3(PROP_POS, transform.position);
		dataTable.setVector3(PROP_ANGLES, transform.rotation.eulerAngles);
	}
	
	public void reset() {
		// Clears the hit history only; hitsToDestroy and the destroyed flag are left unchanged.
		listHits.Clear();
	}
	
	public void onHit(Vector3 pos, ItemDef.DamageType damageType) 
	{
		bool damageOk = false;
		// An empty list accepts every damage type.
		if (damageTypesRequired.Length>0) {
			for (int i=0;i<damageTypesRequired.Length;i++) {
				if (damageType==damageTypesRequired[i]) {
					damageOk = true;
					break;
				}
			}
		} else {
			damageOk = true;
		}
		if (!damageOk) {
			return;
		}
		
		// Hits are recorded and reported even on targets that cannot be destroyed.
		listHits.Add(new WorldTargetHitInfo(pos, damageType));
		
		foreach (WorldTargetListener listener in listeners) {
			listener.onWorldTargetHit();
		}

		if (prefabEffectHit!=null) {
			GameObject effect = ObjectPoolMgr.instance.retrieveAutoObject(prefabEffectHit);
			// The hit effect appears at the collider's bounds centre, not at the hit point.
			effect.transform.position = collider.bounds.center;
			ObjectPoolMgr.instance.returnObject(effect, 2, 0.3f);
		}
		
		if (canDestroy()) {
			hitsToDestroy--;
			// Only the step to exactly zero destroys, so hitsToDestroy 1 goes to 0 and destroys.
			// After that canDestroy is false and later hits never count down again.
			if (hitsToDestroy==0) {
				notifyDestroyed(pos, damageType);
			}
		}
	}
	
	public void forceDestroy(Vector3 pos, ItemDef.DamageType damageType) 
	{
		if (canDestroy()) {
			// Zero makes canDestroy false afterwards, so a second call does nothing.
			hitsToDestroy = 0;
			notifyDestroyed(pos, damageType);
		}
	}
	
	protected void notifyDestroyed(Vector3 pos, ItemDef.DamageType damageType) 
	{	
		isDestroyed = true;
		// Deactivation happens before listeners run, so they see an inactive object.
		gameObject.SetActiveRecursively(false);
		
		if (prefabEffectDestroy!=null) {
			GameObject effect = ObjectPoolMgr.instance.retrieveAutoObject(prefabEffectDestroy);
			effect.transform.position = pos;
			ObjectPoolMgr.instance.returnObject(effect, 2, 0.3f);
			
			// Non-kinematic rigidbodies within 3 units are woken, but only when a destroy effect
			// prefab is set.
			Collider[] cArr = Physics.OverlapSphere(pos, 3f);
			for (int i=0;i<cArr.Length;i++) {
				if (cArr[i].rigidbody!=null && !cArr[i].rigidbody.isKinematic) {
					cArr[i].rigidbody.WakeUp();
				}
			}
		}
		
		foreach (WorldTargetListener listener in listeners) {
			listener.onWorldTargetDestroy();
		}
	}
	
	public Vector3 getLastHitPos() 
	{
		if (listHits.Count>0) {
			return listHits[listHits.Count-1].pos;
		}
		return Vector3.zero;
	}
	
	public int getHitCount() 
	{
		return listHits.Count;
	}
	
	public List<WorldTargetHitInfo> getHits() 
	{
		// Returns the same list the target keeps, not a copy.
		return listHits;
	}

	public override void onSceneChange() 
	{
		if (resetOnSceneChange && getDataTable()!=null) {
			getDataTable().persistent = false;
		}
	}

}
