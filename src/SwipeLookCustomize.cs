/*
 * Touch region that turns the player about the vertical axis with horizontal drags. init converts
 * the relative bounds to pixels and registers with SimpleGUI. A touch inside the bounds binds its
 * finger id, each drag rotates the player's transform and syncs its world rotation, and lifting
 * the finger unbinds it.
 */
using UnityEngine;

public class SwipeLookCustomize : SimpleGUIElement {
    public float turnSpeed = 20;
	public float minRelX = 0.3f;
	public float maxRelX = 0.7f;
    public float minRelY;
	public float maxRelY = 0.85f;
	
	protected int fingerId = -1;
	protected float screenXMin, screenXMax, screenYMin, screenYMax;
	
	protected Transform tPlayer;
	protected float angleY;

    protected float lastTurnSpeed = 0;

    protected float tmp = 0;
    protected float tmp2 = 0;

    protected float lastLookUpSpeed = 0;

	void Awake () {
    }
    public override void init() {
        guiLayer = 3;
        // For example, a 1000-pixel-wide screen with 0.3 and 0.7 accepts x from 300 to 700.
        screenXMin = minRelX * Screen.width;
        screenXMax = maxRelX * Screen.width;
        screenYMin = minRelY * Screen.height;
        screenYMax = maxRelY * Screen.height;

		SimpleGUI.instance.addElement( this, true );

	}

    public override bool processActivated( Vector2 pos, int fingerId ) {
		// record id
		this.fingerId = fingerId;

        return false;
	}
	
    public override bool processActiveContinued( Vector2 pos, Vector2 posDelta, int fingerId ) {
        if( Mathf.Abs( posDelta.x ) > 0 ) {
            // Averages the new turn with the last one: a delta of 10 at turnSpeed 20 and 0.016 s
            // gives 3.2, and with last 0 the turn is 1.6 degrees.
            tmp = ( ( posDelta.x * turnSpeed * SimpleGUI.instance.timeDeltaReal ) + lastTurnSpeed ) * 0.5f;
            GameActorPlayer.instance.myTransform.Rotate( 0, -tmp, 0 );
            GameActorPlayer.instance.setWorldRotation( GameActorPlayer.instance.myTransform.rotation, false );
            lastTurnSpeed = tmp;
        }
        else {
            // A frame with no horizontal movement drops the smoothing, so the next drag starts
            // fresh.
            lastTurnSpeed = 0;
            tmp = 0;
        }

        return false;
	}
	
    public override bool processDeactivated( Vector2 pos, int fingerId ) {
		this.fingerId = -1;

        tmp = 0;

        return false;
	}
	

    public override bool isInBounds( Vector2 pos, int fingerId ) {
		// check if matches bound fingerId
		if( this.fingerId == fingerId ) {
			return true;
		}	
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

}
