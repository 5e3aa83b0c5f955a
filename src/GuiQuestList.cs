/*
 * Lists the player's quests as pooled quads, sorted with QuestMgr.CompareQuests. Each quad holds
 * its quest id in elemData1 and the QuestInstance as its data object. Showing the container
 * rebuilds the list. Selecting a quad fills the steps and goals panels and highlights that quad.
 * The Track and Abandon buttons act on the current selection, and abandoning goes through a
 * confirm dialog whose AbandonQuestConfirm event removes the quest and rebuilds the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuiQuestList : SimpleEventHandler, ContainerListener
{
	public Material mat;
	public SimpleText txtQuestSteps;
	public SimpleText txtGoals;
	protected SimpleGUIElement currentSelection;
	protected SimpleGUIContainer myContainer;

	protected int nextObjectIndex = 0;
	
	/// <summary>
	/// Registered in Awake so the listener is in place before the container first shows.
	/// </summary>
	void Awake() {
		myContainer = (SimpleGUIContainer)GetComponent(typeof(SimpleGUIContainer));
		if (myContainer!=null) {
			myContainer.setContainerListener(this);
		}
	}
	
	public void preShowContents(SimpleGUIContainer container) {
		refreshDisplay();
	}
	
	public void postShowContents(SimpleGUIContainer container) {
	}
	
	public void preHideContents(SimpleGUIContainer container) {
	}
		
	public void selectionChanged(SimpleGUIContainer container) {
		Debug.Log ("quest list selection changed");
		currentSelection = container.getSelection();
		onSelect ();
	}
	
	protected virtual void onSelect() {
		if (currentSelection!=null) {
			Debug.Log ("onSelect: " + currentSelection.gameObject.name);
			QuestInstance qi = (QuestInstance)currentSelection.getDataObject();
			txtQuestSteps.setText(qi.getStepsText());
			
			// force layout
			SimpleGUIContainer c = (SimpleGUIContainer)txtQuestSteps.getParent();
			c.layout();

			// Checks run in order: complete, then at the ending step with conditions met, then
			// current goals.
			if (qi.isComplete) {
				txtGoals.setText("[Quest Complete]");
			} else if (qi.isAtEndingStep() && qi.getCurrentStep().isConditionsMet()) {
				txtGoals.setText("[Ready to Complete]");
			} else {
				string goalText = qi.getCurrentStepGoals();
				// Goal text of length 0 or 1 counts as no goals and clears the panel.
				if (goalText.Length>1) {
					txtGoals.setText("Current Goals: \n\n" + qi.getCurrentStepGoals());
				} else {
					txtGoals.setText(string.Empty);	
				}
			}

			myContainer.setActiveChild(currentSelection, false);
		} else {
			Debug.Log ("onSelect: null");
			txtQuestSteps.setText(string.Empty);
			txtGoals.setText(string.Empty);
		}
	}
	
	public SimpleGUIElement getCurrentSelection() {
		return currentSelection;
	}
	
	public void refreshDisplay() {
		reset();

		List<QuestInstance> list = GameActorPlayer.instance.questMgr.getQuests();
		
		Util.InsertionSort<QuestInstance>(list, QuestMgr.CompareQuests);
		
		Debug.Log ("current Quest Count: " + list.Count);

		int count = 0;
		foreach (QuestInstance qi in list) {
			Debug.Log ("QuestId: " + qi.def.id);
			SimpleQuad elem = getNextQuad();
			elem.elemData1 = qi.def.id;
			elem.setDataObject(qi);
			// A quad's container order is its index in the sorted list.
			elem.containerOrder = count;
			if (qi.isComplete) {
				elem.setLabelText(qi.getSummary() + " \n[Complete]");
			} else if (GameActorPlayer.instance.questMgr.getTrackedQuestId() == qi.def.id) {
				elem.setLabelText(qi.getSummary() + " \n[Tracking]");
			} else {
				elem.setLabelText(qi.getSummary());
			}
			count++;
		}

		myContainer.layout();
	}
	
	protected SimpleQuad getNextQuad() {
		return (SimpleQuad)myContainer.getGuiPoolElement();
	}
	
	protected void reset() {
		myContainer.resetGuiPool();
	}
	
	public override void onEvent(SimpleGUIElement elem) {
		Debug.Log ("GuiQuestList event: " + elem.elemData1);
		// Every action needs a selection, because each one reads the quest id from the selected
		// quad's elemData1.
		if (getCurrentSelection()==null) {
			Debug.Log ("Selection is null, return");
			return;
		}

		if (elem.elemData1=="TrackQuest") {
			Debug.Log ("TrackQuest: " + getCurrentSelection().elemData1);
			if (GameActorPlayer.instance.questMgr.trackQuest(getCurrentSelection().elemData1)) {
				// Rebuilds the list so the Tracking tag moves to the newly tracked quest.
				refreshDisplay();
			} else {
				MyGameMgr.getInstance().showMessage("Cannot track a completed quest.");
			}
		} else if (elem.elemData1=="AbandonQuest") {
			Debug.Log ("AbandonQuest: " + getCurrentSelection().elemData1);
			string questId = getCurrentSelection().elemData1;
			// The quest with id "Main" can never be abandoned from this list.
			if (questId=="Main") {
				MyGameMgr.getInstance().showMessage("You cannot abandon this quest.");
			} else if (GameActorPlayer.instance.questMgr.isComplete(questId)) {
				MyGameMgr.getInstance().showMessage("You cannot abandon a completed quest.");
			} else {
				GuiConfirmDialog.instance.showConfirmDialog(this, false, "Abandon this quest?", null, "AbandonQuestConfirm", "Cancel", 1f);
			}
		} else if (elem.elemData1=="AbandonQuestConfirm") {
			Debug.Log ("AbandonQuestConfirm: " + getCurrentSelection().elemData1);
			GameActorPlayer.instance.questMgr.abandonQuest(getCurrentSelection().elemData1);
			refreshDisplay();
		}
	}
}
