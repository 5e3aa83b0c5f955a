using UnityEngine;

/// <summary>
/// The bow as its prefab's inspector sets it: the ranged weapon with its arrow (a kinematic body with a small
/// trigger, flown by its projectile script) held at the bow.
/// </summary>
public static class SceneStoryCutScenes
{
	public static void registerPrefabs()
	{
		EngineRunner.registerPrefab(ItemDefMgr.RESOURCE_BASE_EQUIP + "LightElmBow", () => {
			GameObject go = new GameObject("LightElmBow");
			go.AddComponent<MeshFilter>();
			go.AddComponent<MeshRenderer>();
			go.AddComponent<BoxCollider>().isTrigger = true;
			ActorWeaponRange bow = go.AddComponent<ActorWeaponRange>();
			bow.mountAmmo = go.transform;
			GameObject arrow = new GameObject("Arrow");
			arrow.AddComponent<Rigidbody>().isKinematic = true;
			arrow.AddComponent<SphereCollider>().radius = 0.1f;
			arrow.collider.isTrigger = true;
			arrow.AddComponent<GameTriggerProjectile>();
			bow.projectilePrefab = Build.serialized(arrow);
			return Build.serialized(go);
		});
	}
}
