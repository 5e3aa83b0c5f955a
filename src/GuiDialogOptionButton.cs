/// <summary>
/// Passes the DialogOption stored on the pressed button to the option panel singleton.
/// </summary>
public class GuiDialogOptionButton : SimpleEventHandler
{
	public override void onEvent (SimpleGUIElement elem)
	{
		DialogOption option = (DialogOption)elem.getDataObject ();
		GuiDialogOptionPanel.instance.onSelectDialogOption (option);
	}
}
