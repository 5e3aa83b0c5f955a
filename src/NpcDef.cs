/*
 * Data holders for NPC definitions. TrainingConfig gives a min and max training value for one
 * attribute, AttConfig gives a single attribute value, and DialogConfig names a dialog guarded by
 * the conditions it inherits. NpcDef collects lists of each alongside its level range, uniqueness
 * and loot id, and it picks the active dialog by testing its dialog configs.
 */
using System;
using System.Collections.Generic;

public class TrainingConfig {
	public Attribute.AttributeId attId;
	
	public int minSkillTrain;
	public int maxSkillTrain;

	public TrainingConfig(Attribute.AttributeId attId, int min, int max) {
		this.attId = attId;
		minSkillTrain = min;
		maxSkillTrain = max;
	}
}

public class AttConfig {
	public Attribute.AttributeId attId;
	
	public int val;

	public AttConfig(Attribute.AttributeId attId, int val) {
		this.attId = attId;
		this.val = val;
	}
}

public class DialogConfig : ConditionalDataDef {
	public string dialogId; //this config uses the dialogId
	
	public DialogConfig(string dialogId) {
		this.dialogId = dialogId;
	}
}

public class NpcDef : DataDef {
	public string id;
	
	public string name;
	
	public int minLevel;
	public int maxLevel;
	
	public bool isUnique;
	public float autoLevelFactor;
	
	public string lootId;
	
	public List<TrainingConfig> listTrainingConfig = new List<TrainingConfig>();
	
	public List<DialogConfig> listDialogConfig = new List<DialogConfig>();
	
	public List<AttConfig> listAttConfig = new List<AttConfig>();

	public NpcDef(string id, string name) {
		this.id = id;
		this.name = name;
	}
	
	public void addTrainingConfig(TrainingConfig trainingConfig) {
		listTrainingConfig.Add(trainingConfig);
	}
	
	public void addAttConfig(AttConfig attConfig) {
		listAttConfig.Add(attConfig);
	}
	
	public void addDialogConfig(DialogConfig dialogConfig) {
		listDialogConfig.Add(dialogConfig);
	}

	//If the NPC has multiple dialogs to choose from, we do that here by evaluating the conditional dialogs
	public string getCurrentDialogId() {
		// The order of the addDialogConfig calls sets priority: the first config whose conditions
		// pass wins, and null means none passed.
		foreach(DialogConfig dcfg in listDialogConfig) {
			if(dcfg.isConditionsMet()) {
				return dcfg.dialogId;
			}
		}
		return null;
	}
}
