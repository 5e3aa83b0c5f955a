/*
 * Runs a trigger-zone tutorial: once the player enters and the start checks pass, it works through
 * a list of TutorialSteps in order, recording each finished step as an achievement so it is
 * skipped next time. OnTriggerEnter starts a check that repeats every second, startTutorial
 * launches the runTutorial coroutine, and subclasses hook in through onStartTutorial and
 * onEndTutorial.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Tutorial : MonoBehaviour, SimpleGUIListener {
	
	public string tutorialId;
	public List<TutorialStep> listSteps = new List<TutorialStep>();
	protected bool isStarted = false;

	// Use this for initialization
	void Start () {
		
		
	}
	
	/// <summary>
	/// Refuses while a cut scene runs, once this component has already started, or when the
	/// achievement named tutorialId is already held.
	/// </summary>
	public virtual bool shouldStartTutorial () {
		if (GameMgr.instance == null) {
			return false;
		}
		if (CutScene.cutSceneIsRunning) {
			return false;
		}
		if (isStarted) {
			return false;
		}
		if (GameActorPlayer.instance.achievementMgr.verifyAchievement (tutorialId)) {
			// Already completed
			return false;
		}
		return true;
	}
	
	protected void checkStartTutorial () {
		if (shouldStartTutorial ()) {
			startTutorial ();
		}
	}
	
	protected virtual void onStartTutorial () {
		
	}
	
	protected virtual void onEndTutorial () {
		
	}
	
	void startTutorial () {
		isStarted = true;
		print ("starting tutorial: "+tutorialId);
		onStartTutorial();
		StartCoroutine (runTutorial ());
	}
		
	void OnDestroy () {
		if (SimpleGUI.instance != null) {
			SimpleGUI.instance.removeListener (this);
		}
	}
	
	void OnTriggerEnter (Collider other) {
	    if (other.gameObject.layer != MyGameMgr.LAYER_PLAYER) {
			return;
		}
		// Player has entered the trigger
		InvokeRepeating ("checkStartTutorial", 1f, 1f);
	}
	
	void OnTriggerExit (Collider other) {
	    if (other.gameObject.layer == MyGameMgr.LAYER_PLAYER) {
			// Player has left the trigger
			CancelInvoke();
		}
	}
	
	public virtual void onShowTag (string guiTag) {
	}

	protected bool hasCompletedStep (string id) {
		if (GameActorPlayer.instance.achievementMgr.verifyAchievement (getAchieveId(id))) {
			return true;
		}
		return false;
	}
	
	protected string getAchieveId (string stepId) {
		// Step ids get a prefix, so step move becomes __Tutorialmove.
		return "__Tutorial"+stepId;
	}
	
	protected IEnumerator runTutorial () {
		yield return new WaitForSeconds(1f);
		
		List<TutorialStep> listRemove = new List<TutorialStep>();
		// Remove already completed steps
		foreach (TutorialStep step in listSteps) {
			if (hasCompletedStep(step.id)) {
				listRemove.Add (step);
			}
		}
		foreach (TutorialStep step in listRemove) {
			listSteps.Remove (step);
		}
		
		// Proceed with tutorial
		bool done = false;
		while (!done) {
			if (CutScene.cutSceneIsRunning) {
				// Currently running a cut scene, wait for it to end
				yield return new WaitForSeconds(2f);
			} else if (listSteps.Count < 1) {
				done = true;
			} else {
				TutorialStep step = listSteps[0];
				// Steps run strictly in order: a head step that is not ready is polled every
				// second, and later steps wait behind it.
				if (step.shouldStart ()) {
					// Remove step from the list
					listSteps.Remove (step);
	
					step.preInit ();
					step.onInit();
					
					yield return null;
					
					// Loop until completed
					while (!step.isComplete()) {
						step.onUpdate();
						yield return null;
					}
					// Done
					step.onComplete ();

					// Recording the step here means a later run skips it.
					GameActorPlayer.instance.achievementMgr.ensureAchievement (getAchieveId(step.id));
					InfoPanel.instance.hideInfoMessage ();
					InfoPanel.instance.hideHilight ();
				} else {
					yield return new WaitForSeconds(1f);
				}
			}
			
			yield return null;
		}
		onEndTutorial ();
	}
}
