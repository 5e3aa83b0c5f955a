using UnityEngine;

/// <summary>
/// More of combat as the inspectors set it: the crossbow and the blunderbuss (preloaded ranged weapons with their
/// bolt or shot, placed on the back when sheathed), the fire gem's hit effect, the weapon mounts that move to the
/// back, the target ring with the target's health bar, the blood splatter and the player's footsteps.
/// </summary>
public static class ScenePlayCombatMore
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

	/// The weapon mounts of an actor model: drawn at the hand, sheathed on the spine.
	public static void buildModel(GameObject model)
	{
		foreach (string mount in new[] { GameModel.MOUNT_RIGHT_WEAPON, GameModel.MOUNT_LEFT_WEAPON }) {
			MountPointConfig config = Build.get<Transform>(model, mount).gameObject.AddComponent<MountPointConfig>();
			config.tNormal = model.transform;
			config.tBack = Build.get<Transform>(model, GameModel.MOUNT_SPINE);
		}
	}

	/// The StartGame scene's parts: the target ring and bars, the blood splatter and the player's footsteps.
	public static void buildStartGame(GameObject mgr, GameObject player)
	{
		GameObject gui = Build.get<SimpleGUI>(mgr).gameObject;
		GameObject ring = Build.obj("TargetHilight", mgr);
		ring.AddComponent<MeshFilter>();
		ring.AddComponent<MeshRenderer>();
		TargetHilight hilight = ring.AddComponent<TargetHilight>();
		hilight.targetHealthBarBg = Build.elem<SimpleQuad>(gui, "StatusBarTargetHealth", "Untagged", 0.5f, 0.1f);
		hilight.targetHealthBar = Build.elem<SimpleQuad>(gui, "StatusTargetHealth", "Untagged", 0.5f, 0.1f);
		hilight.targetHealthBar.gameObject.AddComponent<StatusBarTargetHealth>();
		Build.elem<SimpleGUIContainer>(gui, "GuiBloodSplatter", "GuiBloodSplatter", 0.5f, 0.5f).gameObject.AddComponent<GuiBloodSplatterPanel>();

		GameObject steps = Build.obj("Footstep", player);
		AudioSource loop = steps.AddComponent<AudioSource>();
		loop.clip = Resources.Load<AudioClip>("sounds/footsteps");
		loop.loop = true;
		player.GetComponent<GameActorPlayer>().footstep = steps.AddComponent<Footstep>();
	}
}
