/*
 * Switches to the custom controls screen by showing only the elements tagged GuiCustomControls,
 * and does nothing extra when it is shown.
 */
using UnityEngine;


public class BtnCustomControls : SimpleEventHandler
{
    
    public BtnCustomControls()
    {
    }


    public override void onEvent(SimpleGUIElement elem)
    {
        SimpleGUI.instance.showOnlyElementsWithTag("GuiCustomControls");
    }

    public override void onShowElement(SimpleGUIElement elem)
    {

    }
}

// End of file
