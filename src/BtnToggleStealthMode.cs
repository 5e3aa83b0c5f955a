/*
 * Toggles player sneaking on each event, at most once per second. Turning it off always works.
 * Turning it on requires the player to be not riding, not in combat and not detected, and
 * otherwise shows a message.
 */
using UnityEngine;

public class BtnToggleStealthMode : SimpleEventHandler
{

    // protected variables
    protected float             timeLastToggle;
    protected SimplePushButton  myButton;


    public BtnToggleStealthMode()
    {

    }

    void Awake()
    {
        myButton = GetComponent<SimplePushButton>();
    }


    public override void onEvent(SimpleGUIElement elem)
    {
        doToggleStealth();
	}

    protected void doToggleStealth()
    {
        // A toggle less than 1 second after the last one is dropped, but nothing here sets
        // timeLastToggle.
        if (Time.time - timeLastToggle < 1.0f)
        {
            return;
        }


        if (GameActorPlayer.instance.isSneaking)
        {
            GameActorPlayer.instance.isSneaking = false;
        }
        else
        {
            if (!GameActorPlayer.instance.isRiding &&
                !GameActorPlayer.instance.isInCombat())
            {
                // A non-null result from checkDetected blocks hiding.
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

    }


}

// End of file
