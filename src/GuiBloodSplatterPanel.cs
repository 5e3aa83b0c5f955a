using UnityEngine;

/// <summary>
/// While its container is enabled, each onUpdate schedules hidePanel one second later, which hides
/// the container if it is still enabled.
/// </summary>
public class GuiBloodSplatterPanel : GameBehaviour
{
	protected SimpleGUIContainer myContainer;

	void Awake ()
	{
		GameMgr.registerGameBehaviour (this, 1f);
		myContainer = GetComponent<SimpleGUIContainer> ();
	}
	
	#region GameBehaviour
	public override void onUpdate ()
	{
		if (myContainer.isEnabled == false) {
			return;
		}
		Invoke ("hidePanel", 1f);
	}
	#endregion
	
	protected void hidePanel ()
	{
		if (myContainer.isEnabled) {
			myContainer.hide (false);
		}
	}
}
