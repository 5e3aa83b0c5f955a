/*
 * Keeps a static registry of locations keyed by id, with the same rules as the other definition
 * managers: the first definition wins on duplicates, and a null or empty id returns null. The list
 * getters build a new list on each call, so changes to a returned list do not touch the registry.
 * Their order follows the dictionary's enumeration.
 */
using UnityEngine;
using System.Collections.Generic;

public class LocationDefMgr {
	public static string[] resourceFiles = new string[] { "locations" };
	
	private static Dictionary<string, LocationDef> dictLocationDef = new Dictionary<string, LocationDef>();
	
	public static void clearDefs() {
		dictLocationDef.Clear();
	}
	
	public static void addLocationDef(LocationDef def) {
		if(dictLocationDef.ContainsKey(def.id)) {
			UnityEngine.MonoBehaviour.print("Location definition already exists: " + def.id);
			return;
		}
		
		dictLocationDef.Add(def.id, def);
	}
	
	public static LocationDef getLocationDef(string id) {
		if(id == null || id == string.Empty) {
			return null;
		}
		
		LocationDef def = null;
		if(dictLocationDef.TryGetValue(id, out def)) {
			return def;
		}
		Debug.Log("Location def not found: " + id);
		return null;
	}
	
	public static List<LocationDef> getAllLocationDefs() {
		List<LocationDef> list = new List<LocationDef>();
		foreach(KeyValuePair<string, LocationDef> pair in dictLocationDef) {
			list.Add(pair.Value);
		}
		return list;
	}
	
	/// <summary>
	/// Compares groups with ==, so passing null returns every location whose groupId was never set.
	/// </summary>
	public static List<LocationDef> getLocationDefsByGroupId(string groupId) {
		List<LocationDef> list = new List<LocationDef>();
		foreach(KeyValuePair<string, LocationDef> pair in dictLocationDef) {
			if(pair.Value.groupId == groupId) {
				list.Add(pair.Value);
			}
		}
		return list;
	}
}
