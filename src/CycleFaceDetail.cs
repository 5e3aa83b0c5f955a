/*
 * Steps the player's face detail index forward or backward, as cycleForward says, wrapping around
 * at either end of the FACE_DETAIL_TEXTURES list.
 */
using UnityEngine;

public class CycleFaceDetail : SimpleEventHandler
{
		public bool cycleForward = true;

		public CycleFaceDetail ()
		{
		}


		public override void onEvent (SimpleGUIElement elem)
		{
				if (cycleForward) {
						next ();
				} else {
						prev ();
				}
		}

		protected void next ()
		{
				int index = GameActorPlayer.instance.getFaceDetailIndex ();
		
				index++;
				// With 5 details, index 4 moves to 0 going forward, and in prev 0 moves to 4 going
				// back.
				if (index > GameModel.FACE_DETAIL_TEXTURES.Length - 1) {
						index = 0;
				}
				GameActorPlayer.instance.setFaceDetail (index);
		}
		
		protected void prev ()
		{
				int index = GameActorPlayer.instance.getFaceDetailIndex ();
		
				index--;
				if (index < 0) {
						index = GameModel.FACE_DETAIL_TEXTURES.Length - 1;
				}
				GameActorPlayer.instance.setFaceDetail (index);
		}

}
