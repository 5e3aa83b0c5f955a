/*
 * Sets the camera manager's mode to the mode chosen in the inspector each time the button fires.
 */
using UnityEngine;


public class BtnSetCameraMode : SimpleEventHandler
{
    public CameraMgr.Mode   camMode;


    public BtnSetCameraMode()
    {

    }

    void Awake()
    {
    }


    public override void onEvent(SimpleGUIElement elem)
    {
        CameraMgr.instance.cameraModeId = camMode;
    }
}

//end of file
