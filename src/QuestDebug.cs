using System;

/// <summary>
/// One quest to start in a debug game (GameConfig.debugQuestData): the steps to activate and
/// whether it is already complete.
/// </summary>
[Serializable]
public class QuestDebug {
	public string questId;
	public string[] activeSteps;
	public bool isCompleted;
}
