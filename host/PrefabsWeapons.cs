using UnityEngine;

/// <summary>
/// The weapon prefabs as their inspectors set them: the crossbow and the blunderbuss (preloaded ranged weapons with
/// their bolt or shot, placed on the back when sheathed), the bow with its arrow, the fire gem's hit effect, and the
/// weapon mounts of a model that move to the back.
/// </summary>
public static class PrefabsWeapons
{
	/// Where a sheathed crossbow or gun sits on the back.
	public static readonly Vector3 sheathedOffset = new Vector3(0.1f, 0.2f, -0.15f);

	public static void registerPrefabs()
	{
		foreach (string name in new[] { "LightCrossbow", "LightBlunderbuss" }) {
			string n = name;
			EngineRunner.registerPrefab(ItemDefMgr.RESOURCE_BASE_EQUIP + n, () => {
				GameObject go = new GameObject(n);
				go.AddComponent<MeshFilter>();
				go.AddComponent<MeshRenderer>();
				ActorWeaponRangePreloaded w = go.AddComponent<ActorWeaponRangePreloaded>();
				w.mountAmmo = Build.obj("Ammo", go).transform;
				GameObject shot = new GameObject(n + "Ammo");
				shot.AddComponent<Rigidbody>().isKinematic = true;
				shot.AddComponent<SphereCollider>().radius = 0.1f;
				shot.collider.isTrigger = true;
				shot.AddComponent<GameTriggerProjectile>();
				w.projectilePrefab = Build.serialized(shot);
				go.AddComponent<MountInfoSheathed>().mountOffset = sheathedOffset;
				return Build.serialized(go);
			});
		}
		EngineRunner.registerPrefab(ItemDefMgr.RESOURCE_BASE_EQUIP + "FireGem", () => {
			GameObject go = new GameObject("FireGem");
			go.AddComponent<ActorWeaponEnhancement>().hitEffectPrefab = new GameObject("FireGemHit");
			return Build.serialized(go);
		});
	}

	/// The bow as its prefab's inspector sets it: the ranged weapon with its arrow (a kinematic body with a small
	/// trigger, flown by its projectile script) held at the bow.
	public static void registerBow()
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

	/// The weapon mounts of an actor model: drawn at the hand, sheathed on the spine.
	public static void buildModel(GameObject model)
	{
		foreach (string mount in new[] { GameModel.MOUNT_RIGHT_WEAPON, GameModel.MOUNT_LEFT_WEAPON }) {
			MountPointConfig config = Build.get<Transform>(model, mount).gameObject.AddComponent<MountPointConfig>();
			config.tNormal = model.transform;
			config.tBack = Build.get<Transform>(model, GameModel.MOUNT_SPINE);
		}
	}

}
