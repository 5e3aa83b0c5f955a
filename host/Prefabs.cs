using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// What Resources.Load must hand back as GameObjects, made from the project's own components: the player's
/// models and their customisation parts, sound pools, NPCs with their AI, the loot container, item models, mounts and
/// particles. No art: renderers and animations are blank.
/// </summary>
public static class Prefabs
{
	static readonly string[] mounts = {
		GameModel.MOUNT_RIGHT_WEAPON, GameModel.MOUNT_LEFT_WEAPON, GameModel.MOUNT_RIGHT_SPELL, GameModel.MOUNT_LEFT_SPELL,
		GameModel.MOUNT_HEAD, GameModel.MOUNT_SHIELD, GameModel.MOUNT_SPINE, GameModel.MOUNT_PROJECTILE_HIT, GameModel.MOUNT_ITEM
	};

	/// Call after EngineRunner.resourcesPath is set: the NPC, particle and item prefabs follow Resources/Data.
	public static void registerAll()
	{
		registerNpcs("npcEnemy", typeof(ActorMeleeEnemyStateMgr), MyGameMgr.LAYER_ENEMY);
		registerNpcs("npcFriendly", typeof(ActorFriendlyStateMgr), MyGameMgr.LAYER_FRIENDLY);
		foreach (string mount in new[] { "horse", "horse2", "baselisk", "falconMount", "pteroMount" }) {
			string name = mount;
			prefab(GameModel.RESOURCE_BASE + name, () => {
				GameObject go = model<GameModelRidable>(name, name, SoundPoolCombatSource.PoolId.HUMAN, SoundPoolCombatTarget.PoolId.FLESH);
				// The flying mounts keep their riders aloft (a gravity of zero or more).
				if (name.EndsWith("Mount")) go.GetComponent<GameModelRidable>().gravity = 0f;
				return go;
			});
		}
		prefab("particles/LevelUp", () => particle("LevelUp"));
		foreach (XmlElement e in dataElements("effects", "//Particle")) {
			string name = e.GetAttribute("name");
			prefab(ParticleDef.RESOURCE_BASE + name, () => particle(name));
		}
		prefab(GuiInventory.PREFAB_MONEYBAG, () => guiModel("Moneybag"));
		foreach (string file in ItemDefMgr.resourceFiles)
			foreach (XmlElement item in dataElements(file, "/*/*")) {
				string gui = item.GetAttribute("gui");
				if (gui != "") {
					prefab(ItemDefMgr.RESOURCE_GUI_BASE + gui, () => guiModel(gui));
					prefab(ItemDefMgr.RESOURCE_WORLD_BASE + gui, () => { GameObject go = meshObject(gui); go.AddComponent<BoxCollider>(); return go; });
				}
				string type = item.GetAttribute("type");
				foreach (XmlElement pd in item.GetElementsByTagName("Prefab")) {
					string name = pd.GetAttribute("name");
					prefab(ItemDefMgr.RESOURCE_BASE_EQUIP + name, () => {
						GameObject go = meshObject(name);
						go.AddComponent<BoxCollider>().isTrigger = true;
						if (type == "WEAPON_MELEE") go.AddComponent<ActorWeaponMelee>();
						else if (type == "WEAPON_RANGE") go.AddComponent<ActorWeaponRange>();
						else if (type == "WEAPON_MAGIC") go.AddComponent<ActorWeaponMagic>();
						return go;
					});
				}
			}
		foreach (string name in new[] { "mainDudeFirst", "mainDudeThird", "mainDudeEquip" })
			prefab(GameModel.RESOURCE_BASE + name, () => playerModel(model<GameModelPlayer>(name, "Player", SoundPoolCombatSource.PoolId.PLAYER, SoundPoolCombatTarget.PoolId.FLESH)));
		foreach (string[] parts in new[] { GameModel.CUSTOM_HEADS, GameModel.CUSTOM_BEARDS, GameModel.CUSTOM_HAIR })
			foreach (string part in parts) {
				string name = part;
				prefab(GameModel.CUSTOMIZE_MODEL_BASE + name, () => meshObject(name));
			}
		prefab("Prefabs/LootContainer", () => {
			GameObject go = meshObject("LootContainer");
			go.layer = MyGameMgr.LAYER_ACTIVATABLE;
			go.AddComponent<BoxCollider>();
			go.AddComponent<LootContainer>();
			return go;
		});
		foreach (SoundPoolCombatSource.PoolId id in Enum.GetValues(typeof(SoundPoolCombatSource.PoolId))) {
			SoundPoolCombatSource.PoolId poolId = id;
			prefab(SoundPoolCombatSource.getPoolPrefabName(id), () => {
				GameObject go = new GameObject("CombatSource" + poolId);
				go.AddComponent<SoundPoolCombatSource>().poolId = poolId;
				return go;
			});
		}
		foreach (SoundPoolCombatTarget.PoolId id in Enum.GetValues(typeof(SoundPoolCombatTarget.PoolId))) {
			SoundPoolCombatTarget.PoolId poolId = id;
			prefab(SoundPoolCombatTarget.getPoolPrefabName(id), () => {
				GameObject go = new GameObject("CombatTarget" + poolId);
				go.AddComponent<SoundPoolCombatTarget>().poolId = poolId;
				return go;
			});
		}
	}

	static void prefab(string path, Func<GameObject> builder)
	{
		EngineRunner.registerPrefab(path, () => Build.serialized(builder()));
	}

	/// A list entry prefab for a pooling container (an inspector reference in the editor; here a prefab
	/// loaded through the stand-in, one per entry type and tag).
	public static GameObject guiEntry(Type entryType, string tag)
	{
		string path = "gui/" + entryType.Name + "_" + tag;
		prefab(path, () => {
			GameObject go = new GameObject(entryType.Name);
			go.tag = tag;
			go.layer = MyGameMgr.LAYER_GUI0;
			((SimpleGUIElement)go.AddComponent(entryType)).isEnabled = false;
			return go;
		});
		return (GameObject)Resources.Load(path);
	}

	static XmlNodeList dataElements(string file, string xpath)
	{
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(FileMgr.getResourceDataString(file));
		return doc.SelectNodes(xpath);
	}

	/// An NPC as a level holds it: controller, actor (its model a prefab reference) and the AI of its kind.
	static void registerNpcs(string file, Type stateMgr, int layer)
	{
		foreach (XmlElement e in dataElements(file, "//Npc")) {
			string id = e.GetAttribute("id");
			prefab(GameActorNpc.RESOURCE_BASE + id, () => {
				GameObject go = new GameObject(id);
				go.layer = layer;
				CharacterController cc = go.AddComponent<CharacterController>();
				cc.radius = 0.4f;
				cc.height = 1.8f;
				cc.center = new Vector3(0f, 0.9f, 0f);
				go.AddComponent<ActorController>();
				GameActorNpc npc = go.AddComponent<GameActorNpc>();
				npc.npcId = id;
				npc.prefabGameModel = Build.serialized(model<GameModel>("model_" + id, "Npc", SoundPoolCombatSource.PoolId.HUMAN, SoundPoolCombatTarget.PoolId.FLESH));
				Build.obj("Hips", npc.prefabGameModel).AddComponent<Rigidbody>().isKinematic = true; // the ragdoll root of modelNpc's ragdollDeath
				addStateMgr(go, id, stateMgr);
				return go;
			});
		}
	}

	static GameObject particle(string name)
	{
		GameObject go = new GameObject(name);
		go.AddComponent<ParticleEmitter>();
		return go;
	}

	/// The player object of the StartGame scene (inactive until the scene wakes it).
	public static void buildPlayer(GameObject player, GuiBuilder.Hud hud)
	{
		player.layer = MyGameMgr.LAYER_PLAYER;
		player.AddComponent<AudioSource>();
		CharacterController cc = player.AddComponent<CharacterController>();
		cc.radius = 0.4f;
		cc.height = 1.8f;
		cc.center = new Vector3(0f, 0.9f, 0f);
		player.AddComponent<AchievementMgr>();
		player.AddComponent<QuestMgr>();
		player.AddComponent<TalentMgr>();
		GameActorPlayer actor = player.AddComponent<GameActorPlayer>();
		actor.attackButton = hud.attack;
		actor.magicButton = hud.magic;
		actor.jumpButton = hud.jump;
		actor.camModeButton = hud.camMode;
		actor.actionPanel = hud.actionPanel;
	}

	/// An actor model: the GameModel on the root with a blank Animation, a skinned body and the mount points.
	static GameObject model<T>(string name, string modelId, SoundPoolCombatSource.PoolId source, SoundPoolCombatTarget.PoolId target) where T : GameModel
	{
		GameObject go = new GameObject(name);
		go.AddComponent<Animation>();
		T gm = go.AddComponent<T>();
		gm.modelId = modelId;
		gm.combatSourcePoolId = source;
		gm.combatTargetPoolId = target;
		gm.modelRenderers = new Renderer[0];
		Build.obj("Body", go).AddComponent<SkinnedMeshRenderer>();
		foreach (string mount in mounts) Build.obj(mount, go);
		// An imported rig's head bone is turned so that the first-person camera's offset (CameraModeFirst) looks ahead.
		Build.get<Transform>(go, GameModel.MOUNT_HEAD).localRotation = Quaternion.Inverse(Quaternion.Euler(270f, 90f, 0f));
		PrefabsWeapons.buildModel(go);
		return go;
	}

	static GameObject meshObject(string name)
	{
		GameObject go = new GameObject(name);
		go.AddComponent<MeshFilter>();
		go.AddComponent<MeshRenderer>();
		return go;
	}

	/// An item's model in the inventory lists: a box whose bounds give its list entry a size to tap.
	static GameObject guiModel(string name)
	{
		GameObject go = meshObject(name);
		Mesh box = new Mesh();
		box.vertices = new[] { new Vector3(-0.3f, -0.3f, -0.3f), new Vector3(0.3f, 0.3f, 0.3f) };
		go.GetComponent<MeshFilter>().sharedMesh = box;
		return go;
	}

	/// The AI each NPC prefab carries (an inspector choice, not in the NPC data): the plain enemies and friendlies
	/// keep their file's kind; these get their own state manager and its inspector fields.
	static readonly Dictionary<string, Type> kinds = new Dictionary<string, Type> {
		{ "GoblinArcher", typeof(ActorMeleeAndRangedEnemyStateMgr) }, { "GoblinRaider", typeof(ActorMeleeAndRangedEnemyIntroStateMgr) },
		{ "Harpy", typeof(ActorMeleeFlyingEnemyStateMgr) }, { "Troll", typeof(ActorMeleeHugeEnemyStateMgr) },
		{ "Boar", typeof(ActorAnimalStateMgr) }, { "DemonLord", typeof(ActorDemonLordStateMgr) }, { "Gulch", typeof(ActorGulchStateMgr) },
		{ "Kavanaugh", typeof(ActorKavanaughStateMgr) }, { "PhineusStone", typeof(ActorPhineusStateMgr) },
		{ "Soldier", typeof(ActorAllyStateMgr) }, { "CityGuard", typeof(ActorCityGuardStateMgr) }, { "Jailer", typeof(ActorJailerStateMgr) }
	};

	static void addStateMgr(GameObject go, string npcId, Type fallback)
	{
		Type kind;
		go.AddComponent(kinds.TryGetValue(npcId, out kind) ? kind : fallback);
		if (npcId == "Harpy") go.GetComponent<GameActorNpc>().isFlying = true;
		if (npcId == "Gulch") { // the meteors it calls down
			GameObject meteor = new GameObject("Meteor");
			meteor.AddComponent<ParticleEmitter>();
			go.GetComponent<ActorGulchStateMgr>().prefabSpecial = meteor;
		}
	}

	/// The inventory (equip) model driven by a ManualAnimator, so its pose keeps moving while the game is paused.
	static GameObject playerModel(GameObject model)
	{
		if (model.name == "mainDudeEquip") model.AddComponent<ManualAnimator>();
		return model;
	}
}
