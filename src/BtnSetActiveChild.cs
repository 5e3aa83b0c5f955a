using UnityEngine;

[AddComponentMenu("SimpleGUI/BtnSetActiveChild")]
public class BtnSetActiveChild : SimpleEventHandler 
{


	// could tag this to reference a child of that parent container..
	public SimpleGUIElement elemChildOptional;

	// bool to trigger the child up effect, none by default that we can set, except when pressed with this button as the only
	// method
	public bool triggerSelect;

	
	// Use this for initialization
	void Awake () 
	{
	
	}
	
	
	public override void onEvent (SimpleGUIElement elem)
	{	
		// When set, the optional child replaces the element that fired the event.
		if(elemChildOptional != null){elem = elemChildOptional;}
		// Only acts when the element's parent exists and reports being a container, so the cast
		// below holds.
		if(elem.getParent() != null && elem.getParent().isContainer())
		{
			SimpleGUIContainer container = (SimpleGUIContainer) elem.getParent();
			
			container.setActiveChild(elem,triggerSelect);
		}
		
		
	}

}
