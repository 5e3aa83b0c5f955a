/// <summary>
/// Steps the player's custom head forward or backward through GameModel.CUSTOM_HEADS on each GUI
/// event, wrapping at both ends; cycleForward sets the direction for each button.
/// </summary>
public class CycleHead : SimpleEventHandler
{
	public bool cycleForward = true;

	#region SimpleEventHandler
	public override void onEvent (SimpleGUIElement elem)
	{
		if (cycleForward) {
			nextHead ();
		} else {
			prevHead ();
		}
	}
	#endregion

	#region heads
	protected void nextHead ()
	{
		int index = GameActorPlayer.instance.getCustomHeadIndex ();
		index ++;
		// Wraps past the last head back to 0; with 4 heads, index 3 becomes 4 here and then 0.
		if (index > GameModel.CUSTOM_HEADS.Length - 1) {
			index = 0;
		}
		GameActorPlayer.instance.setCustomHead (index);
	}
	
	protected void prevHead ()
	{
		int index = GameActorPlayer.instance.getCustomHeadIndex ();
		index --;
		if (index < 0) {
			index = GameModel.CUSTOM_HEADS.Length - 1;
		}
		GameActorPlayer.instance.setCustomHead (index);
	}
	#endregion
}
