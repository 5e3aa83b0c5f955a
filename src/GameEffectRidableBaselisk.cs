/*
 * Mount that behaves like the base ridable, using the "baselisk" prefab.
 */
using UnityEngine;

public class GameEffectRidableBaselisk : GameEffectRidable
{
	protected override string getPrefabName()
	{
		return "baselisk"; 
	}
}
