/*
 * Touch element covering a vertical band of the screen that also listens to raw touches. init sets
 * the band from relative heights, adds itself to SimpleGUI and subscribes ProcessTouch to the
 * input handler's touch list. ProcessTouch records where a touch began and, when it ends, compares
 * the distance travelled with 6% of the screen width.
 */
using UnityEngine;

public class SwipeShowActions : SimpleGUIElement {
	public float minRelY = 0.2f;
	public float maxRelY = 0.85f;
	
	protected float screenXMin, screenXMax, screenYMin, screenYMax;
	
	protected Vector2 posActivateStart;

    public override void init() {
        screenYMin = minRelY * Screen.height;
        screenYMax = maxRelY * Screen.height;

        SimpleGUI.instance.addElement( this, false );
        // register for touches
        SimpleGUI.instance.getInputHandler().listTouchHandlers.Add( ProcessTouch );
    }

    public override bool processActiveContinued( Vector2 pos, Vector2 posDelta, int fingerId ) {
        // Continued drags always return true.
        return true;
	}

    public override bool isInBounds( Vector2 pos, int fingerId ) {
		if( pos.x < screenXMin ) {
			return false;
		}
		if( pos.x > screenXMax ) {
			return false;
		}
		if( pos.y < screenYMin ) {
			return false;
		}
		if( pos.y > screenYMax ) {
			return false;
		}
		return true;
	}
	
	public void ProcessTouch( Vector2 pos, TouchPhase phase, int fingerId, int tapCount, Vector2 posDelta ) {
		// check if hidden
		if( !isEnabled ) {
			return;
		}
		
		if( phase == TouchPhase.Began ) {
			posActivateStart = pos;
		}
		if( phase == TouchPhase.Ended ) {
			// On a 1000-pixel-wide screen, travel under 60 pixels passes this check.
			if( Vector2.Distance( posActivateStart, pos ) < Screen.width * 0.06f ) {
				// Tap, not swipe or touch down and hold
			}
		}
	}

}
