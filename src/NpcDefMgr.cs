/*
 * Keeps a static registry of NPC definitions keyed by id. A duplicate id is printed and ignored,
 * so the first definition stays. A null or empty id returns null quietly, while an unknown id
 * prints the id and returns null.
 */
using UnityEngine;
using System.Collections.Generic;

public class NpcDefMgr : MonoBehaviour {
	public static string[] resourceFiles = new string[] { "npcEnemy", "npcFriendly"};

	private static Dictionary<string, NpcDef> dictNpcDef = new Dictionary<string, NpcDef>();
	
	private void Awake () {
	}
	
	public static void clearDefs() {
		dictNpcDef.Clear();
	}
	
	public static void addNpcDef(NpcDef def) {
		if(dictNpcDef.ContainsKey(def.id)) {
			UnityEngine.MonoBehaviour.print("Npc definition already exists for Npc " + def.id);
			return;
		}
		
		dictNpcDef.Add(def.id, def);
	}
	
	public static NpcDef getNpcDef(string id) {
		if(id == null || id == string.Empty) {
			return null;
		}
		
		NpcDef def = null;
		if(dictNpcDef.TryGetValue(id, out def)) {
			return def;
		}
		UnityEngine.MonoBehaviour.print("Npc def not found: " + id);
		return null;
	}
}
