/*
 * Holds the loaded effect definitions in one static dictionary keyed by id, filled through
 * addEffectDef and read by getEffectDef.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Static registry of effect definitions; the first definition added for an id wins.
/// </summary>
public class EffectDefMgr
{
	public static string[] resourceFiles = new string[] { "effects" };

	private static Dictionary<string, EffectDef> dictEffectDef = new Dictionary<string, EffectDef>();

	/// <summary>
	/// Empties the registry, so ids added afterwards no longer count as duplicates.
	/// </summary>
	public static void clearDefs()
	{
		dictEffectDef.Clear();
	}

	public static void addEffectDef(EffectDef def)
	{
		if (dictEffectDef.ContainsKey(def.id))
		{
			UnityEngine.MonoBehaviour.print("Effect definition already exists: " + def.id);
			return;
		}
		dictEffectDef.Add(def.id, def);
	}

	public static EffectDef getEffectDef(string id)
	{
		// A null id returns null without logging; an unknown id is logged below.
		if (id == null)
		{
			return null;
		}

		EffectDef def = null;
		if (dictEffectDef.TryGetValue(id, out def))
		{
			return def;
		}
		UnityEngine.MonoBehaviour.print("no effect definition found: " + id);
		return null;
	}
}
