using UnityEngine;

/// <summary>
/// Tracks the selected entry of a save-game list and greys out the load button when that entry's
/// elemData2 is null, showing it white otherwise. Selection changes arrive through
/// selectionChanged, which stores the selection and makes it the container's active child. The
/// colour is applied again after each show.
/// </summary>
public class GuiGameList : SimpleEventHandler, ContainerListener
{
	public SimpleText txtInfo;
	public SimpleGUIElement elemLoadButton;
	
	protected SimpleGUIElement currentSelection;
	
	protected SimpleGUIContainer myContainer;

	void Awake ()
	{
		myContainer = (SimpleGUIContainer)GetComponent (typeof(SimpleGUIContainer));
		if (myContainer != null) {
			myContainer.setContainerListener (this);
		}
	}
	
	#region ContainerListener methods
	public void preShowContents (SimpleGUIContainer container)
	{
		refreshDisplay ();
	}
	
	public void postShowContents (SimpleGUIContainer container)
	{
		if (currentSelection != null) {
			if (currentSelection.elemData2 == null) {
				elemLoadButton.getTextElement ().setTextColor (Color.gray);
			} else {
				elemLoadButton.getTextElement ().setTextColor (Color.white);
			}
		}
	}

	public void preHideContents (SimpleGUIContainer container)
	{
	
	}

	public void selectionChanged (SimpleGUIContainer container)
	{
		print ("load game list selection changed");
		// getSelection may return null, which onSelect handles.
		currentSelection = container.getSelection ();
		onSelect ();
	}
	#endregion

	protected virtual void onSelect ()
	{	
		if (currentSelection != null) {
			print ("onSelect: " + currentSelection.gameObject.name);
			txtInfo.setText (string.Empty);
			if (currentSelection.elemData2 == null) {
				elemLoadButton.getTextElement ().setTextColor (Color.gray);
			} else {
				elemLoadButton.getTextElement ().setTextColor (Color.white);
			}
			myContainer.setActiveChild (currentSelection, false);
		} else {
			// With no selection, the load button is always grey.
			print ("onSelect: null");
			txtInfo.setText (string.Empty);
			elemLoadButton.getTextElement ().setTextColor (Color.gray);
		}
	}

	public SimpleGUIElement getCurrentSelection ()
	{
		return currentSelection;
	}
	
	public void refreshDisplay ()
	{
		myContainer.layout ();
	}
	
	#region SimpleEventHandler methods
	public override void onEvent (SimpleGUIElement elem)
	{
	}
	#endregion
}
