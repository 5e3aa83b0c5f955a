/// <summary>
/// Lets the player spend attribute points on the selected attribute and shows each attribute's
/// value, the selected one's description and the points left. Each child element names its
/// attribute in elemData1. On show, the first child is selected and the values are refreshed. Each
/// IncreaseAtt event adds one to the selected attribute's base value while points remain, and once
/// none are left the stats view is shown instead.
/// </summary>
public class GuiIncreaseAttsPanel : SimpleEventHandler, ContainerListener
{
	public SimpleText txtAttDesc;
	public SimpleText txtPointsRemaining;
	
	protected SimpleGUIElement currentSelection;
	
	protected SimpleGUIContainer myContainer;
	
	void Start ()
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
		refreshValues ();
	}

	public void preHideContents (SimpleGUIContainer container)
	{
	
	}

	public void selectionChanged (SimpleGUIContainer container)
	{
		onSelect ();
	}
	#endregion

	protected void onSelect ()
	{	
		if (myContainer.getSelection () == null) {
			return;
		}
		refreshValues ();
	}
	
	protected void refreshDisplay ()
	{
		myContainer.layout ();
		// Selects the first child so refreshValues, which reads the selection without checking it,
		// has one to read.
		myContainer.setSelection (0);
		refreshValues ();
		myContainer.setActiveChild (myContainer.getSelection (), false);
	}
	
	protected void refreshValues ()
	{
		Attribute.AttributeId attId;
		// A stored value of 5 is shown as 15, per the offset below.
		foreach (SimpleGUIElement text in myContainer.getChildren()) {
			attId = Attribute.convertAttributeId (text.elemData1);
				
			// add 10 to displayed att value so range is 10-99
			text.setLabelText (Attribute.attInfo [attId].name.ToUpper () + "  " + (GameActorPlayer.instance.attMgr.getAttributeValueInt (attId) + 10));
		}
		
		SimpleGUIElement sel = myContainer.getSelection ();
		attId = Attribute.convertAttributeId (sel.elemData1);
		txtAttDesc.setText (Attribute.attInfo [attId].desc);
		txtPointsRemaining.setText ("Attribute Points:\n" + GameActorPlayer.instance.attMgr.attributePointsToSpend);
	}
	
	#region SimpleEventHandler methods
	public override void onEvent (SimpleGUIElement elem)
	{
		if (elem.elemData1 == "IncreaseAtt") {
			if (GameActorPlayer.instance.attMgr.attributePointsToSpend > 0) { 
				Attribute.AttributeId attId = Attribute.convertAttributeId (myContainer.getSelection ().elemData1);
				GameActorPlayer.instance.attMgr.getAttribute (attId).modifyBase (1f);
				GameActorPlayer.instance.attMgr.attributePointsToSpend--;
				refreshValues ();
			}
			
			// Checked after the spend, so spending the last point moves straight to the menu tabs
			// and stats.
			if (GameActorPlayer.instance.attMgr.attributePointsToSpend <= 0) {
				SimpleGUI.instance.showOnlyElementsWithTags ("GuiMenuTabs", "GuiStats");
			}
		}
	}
	#endregion
}
