/*
 * Forwards this push button's state to the player's block action on every event, so the player
 * gets both the press and the release.
 */
using UnityEngine;

public class BtnBlock : SimpleEventHandler
{
    public  GameActorPlayer             actorPlayer;


    // protected variables
    protected SimplePushButton          myButton;

    public BtnBlock()
    {
    }

    void Awake()
    {
        // Falls back to the scene object named Player when no actor was assigned in the inspector.
        if (actorPlayer == null)
        {
            GameObject obj = GameObject.Find("Player");
            actorPlayer = obj.GetComponent<GameActorPlayer>();
        }

        myButton = GetComponent<SimplePushButton>();
    }


    public override void onEvent(SimpleGUIElement elem)
    {
        actorPlayer.onActionBlock(myButton.btnState);
    }



}

// End of file
