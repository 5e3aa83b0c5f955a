/*
 * At start, gives this object's virtual stick to the player actor, finding the object named Player
 * when no actor was assigned.
 */
using UnityEngine;

public class BtnPlayerStick : VirtualStickHandler
{
    public GameActorPlayer      actorPlayer;

    public BtnPlayerStick()
    {
    }


    void Start()
    {
        if (actorPlayer == null)
        {
            GameObject obj = GameObject.Find("Player");
            actorPlayer = obj.GetComponent<GameActorPlayer>();
        }


        VirtualStick stick = (VirtualStick) GetComponent(typeof(VirtualStick));
        actorPlayer.setStick(stick);
    }


}

// End of file
