/*
 * Passes the button state to the player's magic action, and on each late update hides the button
 * whenever the player reports that it should not be shown.
 */
using UnityEngine;

public class BtnMagic : SimpleEventHandler
{

    public GameActorPlayer actorPlayer;

    // protected variables
    protected SimplePushButton myButton;

    public BtnMagic()
    {
    }

    void Awake()
    {
        myButton = GetComponent<SimplePushButton>();
    }


    public override void onEvent(SimpleGUIElement elem)
    {
		GameActorPlayer.instance.onActionMagic(myButton.btnState);
    }

    void LateUpdate()
    {
        // Nothing in this class shows the button again once it is hidden.
        if (myButton.isEnabled)
        {
            if (!GameActorPlayer.instance.shouldShowMagicButton())
            {
                myButton.hide(false);
            }
        }
    }


}

// End of file
