using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Static registry of game flags; the first definition added for an id wins.
/// </summary>
public class GameFlagDefMgr
{
	public static string[] resourceFiles = new string[] { "gameFlags" };

	private static Dictionary<string, GameFlagDef> dictGameFlagDef = new Dictionary<string, GameFlagDef>();

	public static void clearDefs()
	{
		dictGameFlagDef.Clear();
	}

	public static void addGameFlagDef(GameFlagDef def)
	{
		if (dictGameFlagDef.ContainsKey(def.id))
		{
			UnityEngine.MonoBehaviour.print("Game flag definition already exists: " + def.id);
			return;
		}
		dictGameFlagDef.Add(def.id, def);
	}
}
