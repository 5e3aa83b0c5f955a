/*
 * Steps the player's face index forward or backward, as cycleForward says, wrapping around at
 * either end of the FACE_TEXTURES list.
 */
using UnityEngine;

public class CycleFace : SimpleEventHandler
{
		public bool cycleForward = true;

		public CycleFace ()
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
				int index = GameActorPlayer.instance.getFace ();
		
				index++;
				// With 3 faces, index 2 moves to 0 going forward, and in prev 0 moves to 2 going
				// back.
				if (index > GameModel.FACE_TEXTURES.Length - 1) {
						index = 0;
				}
				GameActorPlayer.instance.setFace (index);
		}
		
		protected void prev ()
		{
				int index = GameActorPlayer.instance.getFace ();
		
				index--;
				if (index < 0) {
						index = GameModel.FACE_TEXTURES.Length - 1;
				}
				GameActorPlayer.instance.setFace (index);
		}

}
