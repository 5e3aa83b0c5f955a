/*
 * Pairs a scene name with an object name; QuestStep.getMarkerObject treats a null sceneName as
 * matching any scene.
 */
using UnityEngine;

public class QuestStepMarker {
	
	public string sceneName;
	public string objName;

	public QuestStepMarker(string sceneName, string objName) {
		this.sceneName = sceneName;
		this.objName = objName;
	}
}
