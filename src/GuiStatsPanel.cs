/*
 * Stats screen listener: showing it displays the player model GUI and lays out the container, and
 * hiding it removes the model GUI.
 */
using UnityEngine;

public class GuiStatsPanel : SimpleEventHandler, ContainerListener
{
	protected SimpleGUIElement currentSelection;
	protected SimpleGUIContainer myContainer;

	
	// Use this for initialization
	void Start () {
		// Without a SimpleGUIContainer on this object, no listener is registered and none of the
		// show or hide callbacks run.
		myContainer = (SimpleGUIContainer)GetComponent(typeof(SimpleGUIContainer));
		if (myContainer!=null) {
			myContainer.setContainerListener(this);
		}
	}
	
	
	public void selectionChanged(SimpleGUIContainer container) {
		onSelect();
	}
	
	protected void onSelect() {
		if (currentSelection!=null) {
			Debug.Log ("onSelect: " + currentSelection.gameObject.name);
		}
	}
	
	public SimpleGUIElement getCurrentSelection() {
		return currentSelection;
	}
	
	public void preShowContents(SimpleGUIContainer container) {
		// The player model is shown before the layout pass, and preHideContents hides it again.
		MyGameMgr.getInstance().showPlayerModelGui();
		refreshContents();
	}
	
	public void postShowContents(SimpleGUIContainer container) {
	}
	
	public void preHideContents(SimpleGUIContainer container) {
		MyGameMgr.getInstance().hidePlayerModelGui();
	}
	
		
	
	public void refreshContents() {
		myContainer.layout();
	}
	
	public override void onEvent(SimpleGUIElement elem) {
	
	}
}
