/*
 * Opens the options menu by showing only the elements tagged GuiMenuOptions, then showing the two
 * background elements.
 */
using UnityEngine;

public class BtnGameOptions : SimpleEventHandler
{

    public SimpleGUIElement         background;
    public SimpleGUIElement         background2;
    

    public BtnGameOptions()
    {
    }
    


    #region SimpleEventHandler interface

    public override void onEvent(SimpleGUIElement elem)
    {

        SimpleGUI.instance.showOnlyElementsWithTag("GuiMenuOptions");

        // The backgrounds are shown after showOnlyElementsWithTag, so that call cannot hide them
        // again.
        background.show(true);
        background2.show(true);

      

    }


    #endregion

    #region protected members

        #endregion


}


// End of file
