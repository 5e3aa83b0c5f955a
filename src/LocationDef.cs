/*
 * Describes one map location: its id, group, map position, scene, target object name and
 * per-language text. The text getters have no fallback, so reading currentLanguage throws
 * KeyNotFoundException when only other languages were set.
 */
using UnityEngine;
using System.Collections.Generic;

public class LocationDef {
	public string id;
	
	public string groupId;
	
	public Vector2 mapPos;
	
	public string sceneName;
	
	public string targetObjectName;
	
	public bool allowFastTravel = true;
	protected Dictionary<string,string> dictText = new Dictionary<string, string>();
	
	public LocationDef(string id, float mapX, float mapY) {
		this.id = id;
		this.mapPos = new Vector2(mapX, mapY);
	}
	
	public void setText(string txt) {
		setText(LanguageConfig.ENGLISH, txt);
	}
	
	public void setText(string language, string txt) {
		dictText.Add(language, txt);
	}
	
	public string getText() {
		return getText(LanguageConfig.currentLanguage);
	}
	
	public string getText(string lang) {
		return dictText[lang];
	}
}
