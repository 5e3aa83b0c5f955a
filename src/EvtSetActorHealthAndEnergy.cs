/*
 * Cut-scene event that sets current health and/or mana to a percentage of the maximum. It acts on
 * the GameActor of one named object, or of every object with a tag, then completes at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class EvtSetActorHealthAndEnergy : CutSceneEvent
{
	public string gameObjectName;
	public bool nameIsTag;
	public bool setHealth;
	public float percentHealth;
	public bool setEnergy;
	public float percentEnergy;

	public static EvtSetActorHealthAndEnergy create(string name, bool nameIsTag, bool setHealth, float percentHealth, bool setEnergy, float percentEnergy)
	{
		EvtSetActorHealthAndEnergy a = (EvtSetActorHealthAndEnergy)ScriptableObject.CreateInstance(typeof(EvtSetActorHealthAndEnergy));
		a.gameObjectName = name;
		a.nameIsTag = nameIsTag;
		a.setHealth = setHealth;
		a.percentHealth = percentHealth;
		a.setEnergy = setEnergy;
		a.percentEnergy = percentEnergy;
		return a;
	}
	
	public override void onActivate(CutScene cs)
	{
		List<GameObject> objList = new List<GameObject>();
		if (!nameIsTag) {
			GameObject obj = GameObject.Find(gameObjectName);
			if (obj != null) {
				objList.Add(obj);
			}
		} else {
			GameObject[] theObjs = GameObject.FindGameObjectsWithTag(gameObjectName);
			for (int i = 0; i < theObjs.Length; i++) {
				objList.Add(theObjs[i]);
			}
		}

		foreach (GameObject obj in objList) {
			GameActor actor = obj.GetComponent<GameActor>();
			// Objects without a GameActor are skipped.
			if (actor != null) {
				if (setHealth) {
					// Percent is scaled by 0.01 and truncated to int. For example, max health 150
					// at 50 gives 75, and at 33 gives 49 (49.5 truncated).
					actor.setCurrentHealth((int)(actor.getMaxHealth() * (percentHealth * 0.01f)));
				}
				if (setEnergy) {
					actor.setCurrentMana((int)(actor.getMaxMana() * (percentEnergy * 0.01f)));
				}
			}
		}
		setComplete();
	}	

	public override void onSkip(CutScene cs)
	{
		
	}
}
