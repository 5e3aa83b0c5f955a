using UnityEngine;

/// <summary>
/// The spell particles that carry a trigger (ice bolt, flame spray, lightning strike, telekinesis, the legendary sword's
/// ground wave), the magic staffs with their projectiles and the spell projectiles (fireball, ice bolt), as their prefabs' inspectors set them.
/// </summary>
public static class PrefabsMagic
{
	public static void registerPrefabs()
	{
		particle("IceBolt", go => {
			GameEffectProjectileTriggerIce ice = projectile(go).AddComponent<GameEffectProjectileTriggerIce>();
			ice.prefabIceShatterEffect = new GameObject("IceShatter");
			ice.matIce = new Material(Shader.Find("Diffuse"));
		});
		particle("FireSpray", go => spray(go, 4f));
		particle("Telekinesis", go => spray(go, 8f).affectWorldPhysics = true);
		particle("LightningStrike", go => {
			go.AddComponent<SphereCollider>().isTrigger = true;
			go.AddComponent<GameEffectSprayTrigger>();
		});
		particle("SwordWave", go => projectile(go).AddComponent<GameEffectProjectileGroundTrigger>());
		staff("ApprenticeStaff", () => projectile(new GameObject("MagicBolt")).AddComponent<GameTriggerProjectile>().gameObject);
		staff("FireStaff", () => projectile(new GameObject("FireBomb")).AddComponent<GameTriggerProjectileExplosive>().gameObject);
	}

	/// The spell projectiles: a kinematic body with a trigger that the projectile script flies at its target.
	public static void registerSpellProjectiles()
	{
		foreach (string name in new[] { "Fireball", "IceBolt" }) {
			string n = name;
			EngineRunner.registerPrefab(ParticleDef.RESOURCE_BASE + n, () => {
				GameObject go = new GameObject(n);
				go.AddComponent<ParticleEmitter>();
				go.AddComponent<Rigidbody>().isKinematic = true;
				go.AddComponent<SphereCollider>().isTrigger = true;
				go.transform.localScale = Vector3.one * 0.3f;
				if (n == "IceBolt") go.AddComponent<GameEffectProjectileTriggerIce>();
				else go.AddComponent<GameEffectProjectileTrigger>();
				return Build.serialized(go);
			});
		}
	}

	static void particle(string name, System.Action<GameObject> setup)
	{
		EngineRunner.registerPrefab(ParticleDef.RESOURCE_BASE + name, () => {
			GameObject go = new GameObject(name);
			go.AddComponent<ParticleEmitter>();
			setup(go);
			return Build.serialized(go);
		});
	}

	/// A kinematic body with a small trigger, flown by its script.
	static GameObject projectile(GameObject go)
	{
		go.AddComponent<Rigidbody>().isKinematic = true;
		go.AddComponent<SphereCollider>().isTrigger = true;
		go.transform.localScale = Vector3.one * 0.3f;
		return go;
	}

	/// A trigger box reaching length ahead of the hand.
	static GameEffectSprayTrigger spray(GameObject go, float length)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.center = new Vector3(0f, 0f, length * 0.5f);
		box.size = new Vector3(2f, 2f, length);
		return go.AddComponent<GameEffectSprayTrigger>();
	}

	static void staff(string name, System.Func<GameObject> projectilePrefab)
	{
		EngineRunner.registerPrefab(ItemDefMgr.RESOURCE_BASE_EQUIP + name, () => {
			GameObject go = new GameObject(name);
			go.AddComponent<MeshFilter>();
			go.AddComponent<MeshRenderer>();
			go.AddComponent<ActorWeaponMagic>().projectilePrefab = Build.serialized(projectilePrefab());
			return Build.serialized(go);
		});
	}
}
