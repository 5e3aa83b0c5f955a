/*
 * Flying mount that behaves like the Ptero variant, using the "falconMount" prefab.
 */
using UnityEngine;

public class GameEffectRidableFalcon : GameEffectRidablePtero
{
	protected override string getPrefabName()
	{
		return "falconMount"; 
	}
}
