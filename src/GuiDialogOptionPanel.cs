using UnityEngine;

/// <summary>
/// Builds the list of dialog option buttons for the current DialogDef and runs the actions of the
/// option the player picks. refreshContents fills pooled buttons with the options whose conditions
/// are met and adds whichever bye, trade and train buttons are enabled. It also moves the panel up
/// for each option added. A picked option runs its actions, is recorded and passed to the
/// configured listener, then runs its post-actions. isDone blocks a second pick until
/// setCurrentDialogDef or a refresh clears it.
/// </summary>
public class GuiDialogOptionPanel : SimpleEventHandler, ContainerListener, DialogOptionListener
{
	public static GuiDialogOptionPanel instance;
	
	public SimpleGUIContainer panelDialogActions;
	public SimpleGUIElement elemBye;
	public SimpleGUIElement elemTrade;
	public SimpleGUIElement elemTrain;
	
	public GUIEffect btnEffectActivate;
	public GUIEffect btnEffectDeactivate;
	public GUIEffect btnEffectReleased;
	
	public DialogOption optionSelected;
	/// <summary>
	/// Set by a pick or by the listener's onGUIEvent result; while it is true, further option picks
	/// are ignored.
	/// </summary>
	public bool isDone;
	protected DialogDef currentDialogDef;
	
	protected SimpleGUIContainer myContainer;
	
	protected bool enableTrade;
	protected bool enableTrain;
	protected bool enableBye;
	
	protected int currentIndex = 0;
	
	protected DialogOptionListener optionListener;
	
	void Start ()
	{
		instance = this;
		myContainer = (SimpleGUIContainer)GetComponent (typeof(SimpleGUIContainer));
		myContainer.setContainerListener (this);
	}
	
	#region ContainerListener
	public void preShowContents (SimpleGUIContainer container)
	{
		refreshContents ();
		// set vertical position
		myContainer.relPos = new Vector2 (myContainer.relPos.x, (1 - (currentIndex * .12f)));
	}

	public void selectionChanged (SimpleGUIContainer container)
	{
	
	}

	public void preHideContents (SimpleGUIContainer container)
	{
	
	}

	public void postShowContents (SimpleGUIContainer container)
	{
	
	}
	#endregion

	#region SimpleEventHandler
	public override void onEvent (SimpleGUIElement elem)
	{	
		if (optionListener != null) {
			// Without a configured listener, an event changes nothing.
			isDone = optionListener.onGUIEvent (elem);
		}
	}
	#endregion

	#region callbacks for DialogOptionListener
	public bool onGUIEvent (SimpleGUIElement elem)
	{
		return false;
	}
	
	public void onSelectDialogOption (DialogOption option)
	{
		if (isDone == true) {
			return;
		}
		
		// process option actions
		foreach (ActionDef action in option.listActions) {
			if (action.isConditionsMet () == false) {
				continue;
			}
			// When processAction returns false, the remaining pre-actions are skipped; the option
			// is still recorded and post-processed below.
			if (action.processAction (CutScene.currentCutScene) == false) {
				// break out of the loop if our action says not to proceed
				break;
			}
		}
		
		optionSelected = option;
		isDone = true;
		print ("Selected option: " + option.getText ());
	
		if (optionListener != null) {
			optionListener.onSelectDialogOption (option);
		}
		
		// post-process option actions
		foreach (ActionDef action in option.listActions) {
			if (action.isConditionsMet () == false) {
				continue;
			}
			if (action.postProcessAction (CutScene.currentCutScene) == false) {
				// break out of the loop if our action says not to proceed
				break;
			}
		}
	}
	#endregion
	
	public void setCurrentDialogDef (DialogDef def)
	{
		optionSelected = null;
		isDone = false;
		currentDialogDef = def;
	}
	
	public void configure (DialogOptionListener listener, bool showTrade, bool showTrain, bool showBye)
	{
		optionListener = listener;
		enableTrade = showTrade;
		enableTrain = showTrain;
		enableBye = showBye;
	}
	
	public void setEnableBye (bool b)
	{
		enableBye = b;
	}
	
	public bool isByeEnabled ()
	{
		return enableBye;
	}
	
	// call this to refresh the contents of this panel, depending on current status of the dialog prompt script
	public void refreshContents ()
	{	
		reset ();
		// retrieve dialog options
		if (currentDialogDef != null) {
			foreach (DialogOption option in currentDialogDef.dialogOptions) {
				if (option.isConditionsMet () == true) {
					addOption (option);
				}
			}			
		}
		
		// show exit/done button and trade button
		panelDialogActions.clearChildren (true, SimpleGUI.instance.transform);
		
		if (enableBye) {
			panelDialogActions.addChildElement (elemBye);
		}
		if (enableTrade) {
			panelDialogActions.addChildElement (elemTrade);
		}
		if (enableTrain) {
			panelDialogActions.addChildElement (elemTrain);
		}
		
		panelDialogActions.show (true);
		panelDialogActions.layout ();
		myContainer.layout ();
	}
	
	protected SimplePushButton getNextButton ()
	{
		return (SimplePushButton)myContainer.getGuiPoolElement ();
	}
	
	protected void reset ()
	{
		optionSelected = null;
		isDone = false;
		currentIndex = 0;
		myContainer.resetGuiPool ();
	}
	
	protected void addOption (DialogOption option)
	{
		SimplePushButton btn = getNextButton ();
		btn.setLabelText (option.getText () + option.getActionText ());
		btn.elemData1 = "DialogOption";
		btn.setDataObject (option);
		// containerOrder follows the order in which options were added, which is the DialogDef
		// order filtered by conditions.
		btn.containerOrder = currentIndex;
		btn.effectActivated = btnEffectActivate;
		btn.effectDeactivated = btnEffectDeactivate;
		btn.effectReleased = btnEffectReleased;
		currentIndex++;
	}
}
