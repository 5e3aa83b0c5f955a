/*
 * Describes each playable profession by id, description and flat attribute bonuses.
 * loadProfessionInfo fills the shared professions dictionary with the four ids listed in
 * PROFESSIONS, each with a bonus of 15 to one attribute. applyBonuses then pushes one profession's
 * bonuses into the player's attributes.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProfessionInfo {
	
	public static string[] PROFESSIONS = new string[] {"Knight", "Axeman", "Scout", "War Mage"};
	public static Dictionary<string,ProfessionInfo> professions = new Dictionary<string, ProfessionInfo>();
	private static bool hasLoadedProfessions = false;
	
	public string professionId;
	
	public string desc;
	
	public Dictionary<Attribute.AttributeId, float> attBonus = new Dictionary<Attribute.AttributeId, float>();
	
	public ProfessionInfo(string id, string desc) {
		professionId = id;
		this.desc = desc;
	}
	
	/// <summary>
	/// The static flag makes repeat calls return early, so Dictionary.Add never sees duplicate ids;
	/// clearing professions does not reset the flag.
	/// </summary>
	public static void loadProfessionInfo() {
		if(hasLoadedProfessions) {
			return;
		}
		hasLoadedProfessions = true;
		
		ProfessionInfo info = new ProfessionInfo("Knight", "The Knight is skilled with bladed weapons and close combat.");
		info.attBonus.Add(Attribute.AttributeId.BLADE, 15.0f);
		professions.Add(info.professionId, info);
		
		info = new ProfessionInfo("Axeman", "The Axeman is highly trained in the use of heavy spears to destroy his enemies.");
		info.attBonus.Add(Attribute.AttributeId.AXE, 15.0f);
		professions.Add(info.professionId, info);
		
		info = new ProfessionInfo("Scout", "The versatile Scout is master of the crossbow and has some training with bladed weapons.");
		info.attBonus.Add(Attribute.AttributeId.CROSSBOW, 15.0f);
		professions.Add(info.professionId, info);

		info = new ProfessionInfo("War Mage", "The War Mage excels at using both weapons and magical forces to defeat his opponents.");
		info.attBonus.Add(Attribute.AttributeId.MAGIC, 15.0f);
		professions.Add(info.professionId, info);
	}
	
	/// <summary>
	/// Passes each bonus to modifyBase on the player's matching attribute; this needs
	/// GameActorPlayer.instance, and each call applies the bonuses again.
	/// </summary>
	public void applyBonuses() {
		foreach(KeyValuePair<Attribute.AttributeId, float> pair in attBonus) {
			GameActorPlayer.instance.attMgr.getAttribute(pair.Key).modifyBase(pair.Value);
		}	
	}
}
