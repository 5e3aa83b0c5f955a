/*
 * One button with tap and hold. A tap shorter than timeTriggerHide switches between first- and
 * third-person camera, holding past it toggles sneaking from Update, and releasing while riding
 * dismounts. onEvent records the press time and arms checkForSneak, Update watches the held
 * button, and doToggleCamera runs at most once per second.
 */
using UnityEngine;

public class BtnToggleCameraMode : SimpleEventHandler
{
    public Texture              texNormal;
    public Texture              texHidden;

    
    // protected variables
    protected float             timeLastToggle;
    protected float             timeActivated;
    protected SimplePushButton  myButton;
    protected float             timeTriggerHide = 0.8f;
    protected bool              checkForSneak;


    public BtnToggleCameraMode()
    {

    }

    void Awake()
    {
        myButton = GetComponent<SimplePushButton>();
    }


    public override void onEvent(SimpleGUIElement elem)
    {
        // Every event disarms the check first, so a release stops Update from acting, and a press
        // while riding never arms it.
        checkForSneak = false;

         if (myButton.btnState == SimpleButton.ButtonState.BTN_ACTIVATED)
        {
            if (!GameActorPlayer.instance.isRiding)
            {
                timeActivated = Time.time;
                checkForSneak = true;
            }
         }
        else if (myButton.btnState == SimpleButton.ButtonState.BTN_RELEASED)
        {
            if (GameActorPlayer.instance.isRiding)
            {
                GameActorPlayer.instance.dismount();
            }
            else
            {
                // Example: pressed at 10.0 s and released at 10.5 s is a tap and switches the
                // camera; released at 10.9 s, the hold was already used for sneaking and the
                // camera stays.
                if (Time.time - timeActivated < timeTriggerHide)
                {
                    doToggleCamera();
                }
                else
                {
                    // sneak mode was handled by the update
                }
            }
        }
	}

    void Update()
    {
        if (!myButton.isEnabled)
        {
            return;
        }
        if (!checkForSneak)
        {
            return;
        }
        
        if (myButton.btnState == SimpleButton.ButtonState.BTN_ACTIVATED)
        {
            // Acts once per press, because checkForSneak is cleared below whichever branch runs.
            if (Time.time - timeActivated > timeTriggerHide)
            {
                if (GameActorPlayer.instance.isSneaking)
                {
                    GameActorPlayer.instance.isSneaking = false;
                }
                else
                {
                    // Hiding requires not riding, not in combat, and a null result from
                    // checkDetected; otherwise a message says why it failed.
                    if (!GameActorPlayer.instance.isRiding &&
                        !GameActorPlayer.instance.isInCombat())
                    {
                        if (GameActorPlayer.instance.checkDetected() == null)
                        {
                            GameActorPlayer.instance.isSneaking = true;
                        }
                        else
                        {
                            MyGameMgr.getInstance().showMessage("Hide failed.");
                        }
                    }
                    else
                    {
                        MyGameMgr.getInstance().showMessage("You can't hide right now.");
                    }
                }
                checkForSneak = false;
            }
        }

    }

    protected void doToggleCamera()
    {
        // A toggle within 1 second of the last one is ignored.
        if (Time.time - timeLastToggle < 1.0f)
        {
            return;
        }

        CameraMgr.Mode      mode;

        mode = CameraMgr.instance.cameraModeId;
        if (mode == CameraMgr.Mode.Third)
        {
            CameraMgr.instance.cameraModeId = CameraMgr.Mode.First;
        }
        else
        {
            CameraMgr.instance.cameraModeId = CameraMgr.Mode.Third;
        }
                
        timeLastToggle = Time.time;
    }
    


}

// End of file
