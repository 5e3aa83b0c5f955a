/*
 * Stores and restores a GUI element's relative position in PlayerPrefs under two keys set in the
 * inspector.
 */
using UnityEngine;

public class BtnCustomizeButtonPos : SimpleEventHandler
{
    
    public string               optionXPos;
    public string               optionYPos;



    public BtnCustomizeButtonPos()
    {
    }


    #region SimpleEventHandler interface

    /// <summary>
    /// The button's current position is saved on each event.
    /// </summary>
    public override void onEvent(SimpleGUIElement elem)
    {
        // save pos for current button
        PlayerPrefs.SetFloat(optionXPos, elem.relPos.x);
        PlayerPrefs.SetFloat(optionYPos, elem.relPos.y);
    }

    public override void onShowElement(SimpleGUIElement elem)
    {
        // load pos for current button
        float   xPos = PlayerPrefs.GetFloat(optionXPos, 0);
        float   yPos = PlayerPrefs.GetFloat(optionYPos, 0);

        elem.setPositionGuiRelative(new Vector2(xPos, yPos));

    }

    #endregion

    #region protected members

    #endregion



}

// End of file
