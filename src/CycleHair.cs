/*
 * Steps the player's custom hair index forward or backward, as cycleForward says, wrapping around
 * at either end of the CUSTOM_HAIR list.
 */
using UnityEngine;

public class CycleHair : SimpleEventHandler
{
		public bool cycleForward = true;

		public CycleHair ()
		{
		}


		public override void onEvent (SimpleGUIElement elem)
		{
				if (cycleForward) {
						nextHair ();
				} else {
						prevHair ();
				}
		}

		protected void nextHair ()
		{
				int index = GameActorPlayer.instance.getCustomHairIndex ();
		
				index++;
				// With 6 styles, index 5 moves to 0 going forward, and in prevHair 0 moves to 5
				// going back.
				if (index > GameModel.CUSTOM_HAIR.Length - 1) {
						index = 0;
				}
				GameActorPlayer.instance.setCustomHair (index);
		}
		
		protected void prevHair ()
		{
				int index = GameActorPlayer.instance.getCustomHairIndex ();
		
				index--;
				if (index < 0) {
						index = GameModel.CUSTOM_HAIR.Length - 1;
				}
				GameActorPlayer.instance.setCustomHair (index);
		}

}
