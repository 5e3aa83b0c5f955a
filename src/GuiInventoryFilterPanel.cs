/*
 * Listens to the filter button container and, each time it has been shown, marks its first child
 * as the active filter; its other callbacks do nothing.
 */
using UnityEngine;

public class GuiInventoryFilterPanel : SimpleEventHandler, ContainerListener
{
	
	protected SimpleGUIContainer myContainer;
	
	private void Start() 
	{
		myContainer = (SimpleGUIContainer)GetComponent(typeof(SimpleGUIContainer));
		if(myContainer != null) {
			myContainer.setContainerListener(this);
		}
	}
	
	public void preShowContents(SimpleGUIContainer container) {
	}
	public void postShowContents(SimpleGUIContainer container) {
		// Indexing [0] throws when the container has no children.
		myContainer.setActiveChild(container.getChildren()[0], false);
	}
	
	public void preHideContents(SimpleGUIContainer container) {
	}
	
	public void selectionChanged(SimpleGUIContainer container) {
	}
	
	protected void onSelect() {
	}
	
	public override void onEvent(SimpleGUIElement elem)
	{

	}
}
