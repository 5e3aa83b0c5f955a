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

	/// <summary>
	/// Returns null for a null id or an unknown id; the unknown case also logs.
	/// </summary>
	public static GameFlagDef getGameFlagDef(string id)
	{
		if (id == null)
		{
			return null;
		}

		GameFlagDef def = null;
		if (dictGameFlagDef.TryGetValue(id, out def))
		{
			return def;
		}
		Debug.Log("Game flag def not found: " + id);
		return null;
	}
}
