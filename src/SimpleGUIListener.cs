/// <summary>
/// Registered with SimpleGUI (addListener/removeListener); told each tag whose elements are shown.
/// </summary>
public interface SimpleGUIListener
{
	void onShowTag(string guiTag);
}
