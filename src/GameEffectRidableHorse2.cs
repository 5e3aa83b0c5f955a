/*
 * Mount that behaves like the base ridable, using the "horse2" prefab.
 */
using UnityEngine;

public class GameEffectRidableHorse2 : GameEffectRidable
{
	protected override string getPrefabName()
	{
		return "horse2"; 
	}
}
