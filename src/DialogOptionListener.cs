/// <summary>
/// Receives the GUI events and the chosen option of a dialog option panel.
/// </summary>
public interface DialogOptionListener
{
	bool onGUIEvent(SimpleGUIElement elem);
	void onSelectDialogOption(DialogOption option);
}
