/*
 * Keeps a static registry of journal entries keyed by id. A duplicate id is printed and ignored,
 * so the first definition stays. A lookup with a null or empty id returns null silently, while an
 * unknown id logs a message and returns null.
 */
using UnityEngine;
using System.Collections.Generic;

public class JournalEntryDefMgr {

	public static string[] resourceFiles = new string[] { "journalEntries" };
	
	private static Dictionary<string, JournalEntryDef> dictJournalEntryDef = new Dictionary<string, JournalEntryDef>();

	public static void clearDefs() {
		dictJournalEntryDef.Clear();
	}
	
	public static void addJournalEntryDef(JournalEntryDef def) {
		if(dictJournalEntryDef.ContainsKey(def.id)) {
			UnityEngine.MonoBehaviour.print("Journal Entry definition already exists: " + def.id);
			return;
		}
		
		dictJournalEntryDef.Add(def.id, def);
	}
	
	public static JournalEntryDef getJournalEntryDef(string id) {
		if(id == null || id == string.Empty) {
			return null;
		}

		JournalEntryDef def = null;
		if(dictJournalEntryDef.TryGetValue(id, out def)) {
			return def;
		}
		Debug.Log("Journal Entry def not found: " + id);
		return null;
	}
}
