using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Settings values by name. Option vars cycle through their choices; the chosen value is kept in
/// PlayerPrefs under the var's name, so it survives a restart.
/// </summary>
public class GameVarMgr {

	protected static Dictionary<string, GameVar> dictVars = new Dictionary<string, GameVar>();

	public static int boolToInt(bool b) {
		return b ? 1 : 0;
	}

	public static bool intToBool(int n) {
		return n != 0;
	}

	public static GameVar getVar(string name) {
		GameVar gv;
		dictVars.TryGetValue(name, out gv);
		return gv;
	}

	/// <summary>
	/// Registers an option with its descriptions and values; it starts at the saved value, else at
	/// defaultValue (the first choice when the value is not among them).
	/// </summary>
	public static void registerOptionInt(string name, string[] optionDesc, int[] optionValue, int defaultValue) {
		int index = Array.IndexOf(optionValue, PlayerPrefs.GetInt(name, defaultValue));
		dictVars[name] = new GameVar(optionDesc, optionValue, Mathf.Max(index, 0));
	}

	/// <summary>
	/// Moves an option var to its next choice, wrapping after the last; an unknown name does
	/// nothing.
	/// </summary>
	public static void cycleOptionVar(string name) {
		GameVar gv = getVar(name);
		if (gv == null) {
			return;
		}
		gv.nextOption();
		PlayerPrefs.SetInt(name, gv.getIntValue());
		LogMgr.log(MyGameMgr.LOG_SYSTEM, "Option " + name + ": " + gv);
	}
}
