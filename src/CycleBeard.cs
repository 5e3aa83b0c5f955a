/*
 * Steps the player's custom beard index forward or backward, as cycleForward says, wrapping around
 * at either end of the CUSTOM_BEARDS list.
 */
using UnityEngine;

public class CycleBeard : SimpleEventHandler
{
		public bool cycleForward = true;

		public CycleBeard ()
		{
		}


		public override void onEvent (SimpleGUIElement elem)
		{
				if (cycleForward) {
						nextBeard ();
				} else {
						prevBeard ();
				}
		}

		protected void nextBeard ()
		{
				int index = GameActorPlayer.instance.getCustomBeardIndex ();
		
				index++;
				// With 4 beards, index 3 moves to 0 going forward, and in prevBeard 0 moves to 3
				// going back.
				if (index > GameModel.CUSTOM_BEARDS.Length - 1) {
						index = 0;
				}
				GameActorPlayer.instance.setCustomBeard (index);
		}
		
		protected void prevBeard ()
		{
				int index = GameActorPlayer.instance.getCustomBeardIndex ();
		
				index--;
				if (index < 0) {
						index = GameModel.CUSTOM_BEARDS.Length - 1;
				}
				GameActorPlayer.instance.setCustomBeard (index);
		}

}
