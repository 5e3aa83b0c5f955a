using UnityEngine;

/// <summary>
/// Shows a dialog's options on the GuiDialogOptionPanel and waits until the player picks one or
/// presses bye, trade or train. Events the choice adds through appendEvent play right after this
/// one.
/// </summary>
public class EvtDialogOptions : CutSceneEvent
{
	protected DialogDef dialogDef;

	public static EvtDialogOptions create(DialogDef dialogDef)
	{
		EvtDialogOptions a = (EvtDialogOptions)ScriptableObject.CreateInstance(typeof(EvtDialogOptions));
		a.dialogDef = dialogDef;
		return a;
	}

	public override void onActivate(CutScene cs)
	{
		cs.resetAppendIndex();
		GuiDialogOptionPanel.instance.setCurrentDialogDef(dialogDef);
		SimpleGUI.instance.showElementsWithTag(MyGameMgr.TAG_GUI_DIALOG_OPTIONS);
	}

	public override void onUpdate(CutScene cs)
	{
		if (GuiDialogOptionPanel.instance.isDone) {
			setComplete();
		}
	}

	public override void onDeactivate(CutScene cs)
	{
		SimpleGUI.instance.hideElementsWithTag(MyGameMgr.TAG_GUI_DIALOG_OPTIONS);
	}

	public override void onSkip(CutScene cs)
	{
		SimpleGUI.instance.hideElementsWithTag(MyGameMgr.TAG_GUI_DIALOG_OPTIONS);
	}
}
