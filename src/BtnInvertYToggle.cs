/*
 * Toggles the invert-Y option, keeps MyGameMgr.optionInvertY and its PlayerPrefs entry equal, and
 * labels the button On or Off.
 */
using UnityEngine;

public class BtnInvertYToggle : SimpleEventHandler
{
    public BtnInvertYToggle()
    {
    }
    

    public override void onEvent(SimpleGUIElement elem)
    {
        // The stored value is read first, so the flip starts from the saved setting; a missing
        // entry reads 0, which means off.
        MyGameMgr.optionInvertY = GameUtil.convertIntToBool(                                   PlayerPrefs.GetInt(MyGameMgr.OPTION_INVERT_Y, 
                                                                                                      0));
        MyGameMgr.optionInvertY = !MyGameMgr.optionInvertY;
        
        PlayerPrefs.SetInt(MyGameMgr.OPTION_INVERT_Y, GameUtil.convertBoolToInt(MyGameMgr.optionInvertY));

        updateLabel(elem);
    }

    public override void onShowElement(SimpleGUIElement elem)
    {
        // Shows the in-memory flag, which onEvent keeps equal to the stored one.
        updateLabel(elem);
    }


    protected void updateLabel(SimpleGUIElement elem)
    {
        if (MyGameMgr.optionInvertY)
        {
            elem.setLabelText("Invert Y: On");
        }
        else
        {
            elem.setLabelText("Invert Y: Off");
        }
    }

}

// End of file
