using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A singleton yes/no dialog that restricts input to its OK and Cancel buttons while open. A caller
/// passes itself as the handler, along with the elemData values, and optionally a data object, to
/// put on each button. When either button fires, onEvent forwards the pressed button to that
/// handler, hides the dialog's tagged elements and lifts the modal restriction on the next frame.
/// </summary>
public class GuiConfirmDialog : SimpleEventHandler
{
	public static GuiConfirmDialog instance;

	public static string TAG_GUI_CONFIRM = "GuiConfirm";
	
	public SimpleText txtConfirmMsg;
	
	public SimplePushButton btnOK;
	public SimplePushButton btnCancel;
	
	public SimpleGUIElement elemBackground;
	
	protected SimpleEventHandler evtHandler;
	
	protected List<SimpleGUIElement> modalElements = new List<SimpleGUIElement> ();
	
	void Awake ()
	{
		instance = this;
		// Only these two buttons are passed as modal elements by both showConfirmDialog overloads.
		modalElements.Add (btnOK);
		modalElements.Add (btnCancel);
	}
	
	#region SimpleEventHandler
	public override void onEvent (SimpleGUIElement elem)
	{
		// The caller's handler receives the pressed button, so it tells OK from Cancel by the
		// elemData1 it passed in.
		evtHandler.onEvent (elem);
		SimpleGUI.instance.hideElementsWithTag (TAG_GUI_CONFIRM);
		StartCoroutine (coClearModal ());
	}
	
	IEnumerator coClearModal ()
	{
		yield return null;
		SimpleGUI.instance.clearModal ();
	}
	#endregion
	
	public void showConfirmDialog (SimpleEventHandler evtHandler, bool hideOthers, string msg, string OK_elemData1, string OK_elemData2, string Cancel_elemData1, string Cancel_elemData2, float backgroundAlpha)
	{
		SimpleGUI.instance.setModalElements (modalElements);
		this.evtHandler = evtHandler;
		
		// configure message
		txtConfirmMsg.setText (msg);
		
		// configure Ok button
		btnOK.elemData1 = OK_elemData1;
		btnOK.elemData2 = OK_elemData2;
		
		// configure Cancel button
		btnCancel.elemData1 = Cancel_elemData1;
		btnCancel.elemData2 = Cancel_elemData2;
		
		if (hideOthers) {
			SimpleGUI.instance.showOnlyElementsWithTag (TAG_GUI_CONFIRM);
		} else {
			SimpleGUI.instance.showElementsWithTag (TAG_GUI_CONFIRM);
		}
	}
	
	// mostly used when you sell something from the inventory, as the item's def is involved in the exchange
	public void showConfirmDialog (SimpleEventHandler evtHandler, bool hideOthers, string msg, object dataObject, string OK_elemData1, string Cancel_elemData1, float backgroundAlpha)
	{
		SimpleGUI.instance.setModalElements (modalElements);
		this.evtHandler = evtHandler;
		// configure message
		txtConfirmMsg.setText (msg);
		
		// configure Ok button
		btnOK.elemData1 = OK_elemData1;
		// elemData2 is blanked so values left by an earlier call of the other overload do not
		// linger.
		btnOK.elemData2 = string.Empty;
		btnOK.setDataObject (dataObject);
		
		// configure Cancel button
		btnCancel.elemData1 = Cancel_elemData1;
		btnCancel.elemData2 = string.Empty;
		btnCancel.setDataObject (dataObject);
				
		if (hideOthers) {
			SimpleGUI.instance.showOnlyElementsWithTag (TAG_GUI_CONFIRM);
		} else {
			SimpleGUI.instance.showElementsWithTag (TAG_GUI_CONFIRM);
		}
	}
	
	public void hide ()
	{
		SimpleGUI.instance.hideElementsWithTag (TAG_GUI_CONFIRM);
		SimpleGUI.instance.clearModal ();
	}
	
	public bool isDialogEnabled ()
	{
		// The message text's enabled state stands for the visibility of the whole dialog.
		return txtConfirmMsg.isEnabled;
	}
}
