using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The AI each NPC prefab carries (an inspector choice, not in the NPC data): the plain enemies and friendlies
/// keep their file's kind; these get their own state manager and its inspector fields.
/// </summary>
public static class ScenePlayCombatAi
{
	static readonly Dictionary<string, Type> kinds = new Dictionary<string, Type> {
		{ "GoblinArcher", typeof(ActorMeleeAndRangedEnemyStateMgr) }, { "GoblinRaider", typeof(ActorMeleeAndRangedEnemyIntroStateMgr) },
		{ "Harpy", typeof(ActorMeleeFlyingEnemyStateMgr) }, { "Troll", typeof(ActorMeleeHugeEnemyStateMgr) },
		{ "Boar", typeof(ActorAnimalStateMgr) }, { "DemonLord", typeof(ActorDemonLordStateMgr) }, { "Gulch", typeof(ActorGulchStateMgr) },
		{ "Kavanaugh", typeof(ActorKavanaughStateMgr) }, { "PhineusStone", typeof(ActorPhineusStateMgr) },
		{ "Soldier", typeof(ActorAllyStateMgr) }, { "CityGuard", typeof(ActorCityGuardStateMgr) }, { "Jailer", typeof(ActorJailerStateMgr) }
	};

	public static void addStateMgr(GameObject go, string npcId, Type fallback)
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
}
