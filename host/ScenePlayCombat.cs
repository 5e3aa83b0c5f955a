using UnityEngine;

/// <summary>
/// The HUD's held buttons as the game's inspector sets them: jump, attack, magic, block and the camera button act
/// on the press (and the hold), so their handlers get the press event too; and the stealth button.
/// </summary>
public static class ScenePlayCombat
{
	public static void buildHud(GameObject gui)
	{
		foreach (SimplePushButton b in gui.GetComponentsInChildren<SimplePushButton>(true))
			if (b.GetComponent<BtnJump>() != null || b.GetComponent<BtnAttack>() != null || b.GetComponent<BtnMagic>() != null
					|| b.GetComponent<BtnBlock>() != null || b.GetComponent<BtnToggleCameraMode>() != null)
				b.sendActivateEvent = true;
		Build.elem<SimplePushButton>(gui, "BtnStealth", "GuiGame", 0.95f, 0.25f).gameObject.AddComponent<BtnToggleStealthMode>();
	}

	/// The spell projectiles: a kinematic body with a trigger that the projectile script flies at its target.
	public static void registerPrefabs()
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
}
