/*
 * On each event, dismounts when the player is riding and otherwise switches the camera between
 * third and first person; any mode other than Third becomes Third.
 */
using UnityEngine;

public class BtnToggleCameraModeOnly : SimpleEventHandler
{
    
    // protected variables
    protected float             timeLastToggle;
    protected SimplePushButton  myButton;

    public BtnToggleCameraModeOnly()
    {
    }

    void Awake()
    {
        myButton = GetComponent<SimplePushButton>();
    }


    public override void onEvent(SimpleGUIElement elem)
    {
        if (GameActorPlayer.instance.isRiding)
        {
            GameActorPlayer.instance.dismount();
        }
        else
        {
            doToggleCamera();
        }
    }

    protected void doToggleCamera()
    {
        // Toggles less than 1 second after the last one are dropped. timeLastToggle starts at 0,
        // so this also holds during the first second of play.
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
