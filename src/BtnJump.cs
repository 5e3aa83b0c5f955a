/*
 * Triggers a player action only when the button becomes activated, passing the element's two data
 * strings, its int and its float.
 */
using UnityEngine;

public class BtnJump : SimpleEventHandler
{
    public  GameActorPlayer             actorPlayer;


    // protected variables
    protected SimplePushButton          myButton;

    public BtnJump()
    {
    }

    void Awake()
    {
        // Finds the object named Player when no actor was assigned.
        if (actorPlayer == null)
        {
            GameObject obj = GameObject.Find("Player");
            actorPlayer = obj.GetComponent<GameActorPlayer>();
        }

        myButton = GetComponent<SimplePushButton>();
    }


    public override void onEvent(SimpleGUIElement elem)
    {
        // Any other button state is ignored, so holding or releasing the button does nothing.
        if (myButton.btnState == SimpleButton.ButtonState.BTN_ACTIVATED)
        {
					actorPlayer.onAction(elem.elemData1, elem.elemData2, elem.elemInt, elem.elemFloat);
        }
    }



}
