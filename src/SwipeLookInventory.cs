/*
 * Drag region that orbits a camera object around the player; if no target is assigned, it uses the
 * object named CameraPostGui. Each drag computes a smoothed turn in tmp and adds it to angleY.
 * LateUpdate applies tmp as a rotation of the target about world up through the player's position,
 * on each frame a finger is bound. Bounds and finger binding work as in SwipeLookCustomize.
 */
using UnityEngine;

public class SwipeLookInventory : SimpleGUIElement {
    public GameObject target;
    public float turnSpeed = 20;
	public float minRelX = 0.3f;
	public float maxRelX = 0.7f;
    public float minRelY;
	public float maxRelY = 0.85f;
	
	protected int fingerId = -1;
	protected float screenXMin, screenXMax, screenYMin, screenYMax;
	
	protected Transform tPlayer;
    protected float angleUp, angleY;

    protected float lastTurnSpeed = 0;

    protected float tmp = 0;
    protected float tmp2 = 0;

    protected float lastLookUpSpeed = 0;

	void Awake () {
    }
    public override void init() {
        guiLayer = 3;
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
            // Same smoothing as the customize view: half of the new turn plus the last turn.
            tmp = ( ( posDelta.x * turnSpeed * SimpleGUI.instance.timeDeltaReal ) + lastTurnSpeed ) * 0.5f;
            lastTurnSpeed = tmp;
            angleY += tmp;
        }
        else {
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
	
    void LateUpdate() {
        if( isEnabled ) {
            // Lookups happen lazily, one per frame: first the player transform, then the target by
            // name; rotation begins only after both are found.
            if( tPlayer == null ) {
                tPlayer = GameActorPlayer.instance.myTransform;
            }
            else if( target == null ) {
                target = GameObject.Find( "CameraPostGui" );
            }
            else if( fingerId != -1 ) {
                // tmp keeps being applied while the finger is down; it is zeroed when a drag has
                // no x movement or the finger lifts.
                target.transform.RotateAround( tPlayer.position, Vector3.up, tmp );
            }
        }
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
