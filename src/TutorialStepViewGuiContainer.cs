/*
 * Completes once the SimpleGUIContainer on the scene object named containerName is enabled; the
 * lookup happens in preInit, just before the step starts.
 */
using UnityEngine;

public class TutorialStepViewGuiContainer: TutorialStep {
	
	protected string containerName;
	protected SimpleGUIContainer elemContainer;

	public TutorialStepViewGuiContainer (string id, string txt, string containerName): base (id, txt) {
		this.containerName = containerName;
	}

	public override void preInit () {
		GameObject obj = GameObject.Find (containerName);
		if (obj != null) {
			elemContainer = obj.GetComponent<SimpleGUIContainer>();
		}
	}
	
	public override bool isComplete () {
		// If no object matches the name, elemContainer stays null and the step counts as complete
		// at once instead of blocking the tutorial.
		if (elemContainer == null) {
			return true;
		}
		if (elemContainer.isEnabled) {
			return true;
		}
		return false;
	}
}
