/*
 * Forwards touch-button events to the scene's SwipeLook component so a button area can steer the
 * view. Events pass only while look is enabled through setEnableLook, and enableLook starts false,
 * so nothing is forwarded until then.
 */
using UnityEngine;

public class BtnSwipeLook : AnimatedButtonHandler
{

    // protected members
    protected SwipeLook         swipeLook;
    protected bool              enableLook;


    public BtnSwipeLook()
    {

    }

    void Start()
    {
        // Looks up the object named SwipeLook once at start.
        swipeLook = GameObject.Find("SwipeLook").GetComponent<SwipeLook>();
    }


    public void setEnableLook(bool b)
    {
        enableLook = b;
    }


    #region Events

    public override void processButtonActivated(AnimatedButton btn, Vector2 pos, int fingerId)
    {
        if (enableLook)
        {
            swipeLook.processActivated(pos, fingerId);
        }
    }

    public override void processButtonActiveContinued(AnimatedButton btn, Vector2 pos, Vector2 posDelta, int fingerId)
    {
        // Moves are also dropped while the button's power is negative, and the delta is halved, so
        // a 10 pixel drag reaches SwipeLook as 5.
        if (enableLook && btn.power >= 0.0f)
        {
            swipeLook.processActiveContinued(pos, posDelta*0.5f, fingerId);
        }
    }

    public override void processButtonDeactivated(AnimatedButton btn, Vector2 pos, int fingerId)
    {
        if (enableLook)
        {
            swipeLook.processDeactivated(pos, fingerId);
        }
    }

    public override void processButtonReleased(AnimatedButton btn, Vector2 pos, int fingerId)
    {
        if (enableLook)
        {
            swipeLook.processReleased(pos, fingerId);
        }

    }

    #endregion Events

}

// End of file
