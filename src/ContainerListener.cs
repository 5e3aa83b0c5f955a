/// <summary>
/// Told by a SimpleGUIContainer when it shows or hides its contents and when its selection changes.
/// </summary>
public interface ContainerListener
{
	void preShowContents(SimpleGUIContainer container);
	void postShowContents(SimpleGUIContainer container);
	void preHideContents(SimpleGUIContainer container);
	void selectionChanged(SimpleGUIContainer container);
}
