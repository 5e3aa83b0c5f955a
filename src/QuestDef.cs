using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Quest definition with ordered steps and localized completion text.
/// </summary>
[Serializable]
public class QuestDef : DataDef {
	public string id; //used to start the quest
	
	public string name;
	
	//this is the text in the journal when you complete the quest
	public Dictionary<string, string> dictTextCompleted = new Dictionary<string, string>();
	
	//quest steps are processed sequentially using the conditions in each step
	public List<QuestStep> listSteps = new List<QuestStep>();//hold the ordered quest descriptions
	
	public QuestDef(string id, string name) {
		this.id = id;
		this.name = name;
	}
	
	public void setTextCompleted(string txt) {
		setTextCompleted(LanguageConfig.ENGLISH, txt);
	}
	
	public void setTextCompleted(string language, string txt) {
		dictTextCompleted.Add(language, txt);
	}
	
	public string getTextCompleted() {
		return getTextCompleted(LanguageConfig.currentLanguage);
	}
	
	/// <summary>
	/// Throws when the language has no completion text.
	/// </summary>
	public string getTextCompleted(string lang) {
		return dictTextCompleted[lang];
	}
	
	
	
	public void addStep(QuestStep step) {
		listSteps.Add(step);
	}
	
	/// <summary>
	/// Returns the first step with that name; duplicate names hide later steps.
	/// </summary>
	public QuestStep getStep(string name) {
		foreach(QuestStep step in listSteps) {
			if(step.stepName == name) {
				return step;
			}
		}
		return null;
	}
	
	public int getStepIndex(string name) {
		int count = 0;
		foreach(QuestStep step in listSteps) {
			if(step.stepName == name) {
				return count;
			}
			count++;
		}
		return -1;
	}
	
	//gets the next step name, using the next property if it is set
	//otherwise picks the next index
	public string getNextStepName(QuestStep currentStep) {
		if(currentStep.nextStepName != null) {
			return currentStep.nextStepName;
		}
		//not found, last index
		if(listSteps.IndexOf(currentStep) == listSteps.Count-1) {
			return null; 
		}
		//found, increment to next index
		int index = listSteps.IndexOf(currentStep);
		if(index < 0) { //critical error, step should be in list
			LogMgr.log(LogMgr.LogLevel.CRITICAL_ERROR, MyGameMgr.LOG_DATA, "****Step does not exist in list!");
		}
		return listSteps[index+1].stepName;
	}
}
