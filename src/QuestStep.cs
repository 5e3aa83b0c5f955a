using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// One quest step; its conditions decide when it is met.
/// </summary>
public class QuestStep : ConditionalDataDef {
	
	public string stepName;

	public string nextStepName;
	
	//You can modify/augment this text to describe the goals to the player in visual form.
	//You'll want to do this if you're using various condition hacks.
	protected string goalText; 
	
	public Dictionary<string, string> dictJournalText = new Dictionary<string, string>();
	
	protected List<QuestStepMarker> listMarkers = new List<QuestStepMarker>();
	
	//NOTE: if this is disabled, there will either need to be an option to complete it
	//or it's just a wait step for a timer 
	protected bool enableAutoAdvance = true;
	
	public QuestStep(string stepName) {
		this.stepName = stepName;
	}
	
	public void addQuestStepMarker(QuestStepMarker marker) {
		listMarkers.Add(marker);
	}

	/// <summary>
	/// A marker with a null scene matches any scene. The first object found in the active scene is
	/// returned.
	/// </summary>
	public GameObject getMarkerObject(string currentScene) {
		foreach(QuestStepMarker step in listMarkers) {
			if(step.sceneName == currentScene || step.sceneName == null) {
				GameObject marker = GameObject.Find(step.objName);
				if(marker != null) {
					return marker;
				}
			}
		}
		return null;
	}
	
	/// <summary>
	/// Steps without conditions never auto-advance, whatever the flag says.
	/// </summary>
	public bool isAutoAdvance() {
		if(hasConditions()) {
			return enableAutoAdvance;
		}
		return false;
	}
	
	//The questStep has a specific killCondition
	public bool hasKillCondition(string npcId) {
		if(!hasConditions()) {
			return false;
		}
		foreach(ConditionDef cd in listConditions) {
			if(cd.type == ConditionDef.ConditionType.KILL && cd.sData == npcId) {
				return true;
			}
		}
		return false;
	}
	
	//The questStep has a specific loot condition
	public bool hasItemCondition(string itemId) {
		if(!hasConditions()) {
			return false;
		}
		foreach(ConditionDef cd in listConditions) {
			if(cd.type == ConditionDef.ConditionType.HAS_ITEM && cd.sData == itemId) {
				return true;
			}
		}
		return false;
	}
	
	public void setAutoAdvance(bool b) {
		enableAutoAdvance = b;
	}
	
	public void setGoalText(string s) {
		goalText = s;
	}

	//Never should be used to display for the player			
	public string getGoalText() {
		if(goalText == null) { //default, this is constructed from the list of conditions
			StringBuilder sb = new StringBuilder();
			if(hasConditions()) {
				foreach(ConditionDef cd in listConditions) {
					sb.AppendLine(cd.ToString());
				}
			}
			return sb.ToString();
		}
		return goalText;
	}
	
	public bool hasJournalText() {
		if(getJournalText() != null) {
			return true;
		}
		return false;
	}
	
	public void setJournalText(string txt) {
		setJournalText(LanguageConfig.ENGLISH, txt);
	}
	
	public void setJournalText(string language, string txt) {
		dictJournalText.Add(language, txt);
	}
	
	public string getJournalText() {
		return getJournalText(LanguageConfig.currentLanguage);
	}
	
	/// <summary>
	/// Uses the current language first, then English, then null.
	/// </summary>
	public string getJournalText(string lang) {
		if(dictJournalText.ContainsKey(lang)) {
			return dictJournalText[lang];
		}
		
		//If it doesn't exist for the given language, just use the default ENGLISH
		if(dictJournalText.ContainsKey(LanguageConfig.ENGLISH)) {
			return dictJournalText[LanguageConfig.ENGLISH];
		}
		
		return null;
	}
}
