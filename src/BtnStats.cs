/*
 * Opens the stats tab: it shows the menu tabs with the attribute-increase screen while points
 * remain to spend, and with the plain stats screen otherwise.
 */
using UnityEngine;

public class BtnStats : SimpleEventHandler
{
    public BtnStats()
    {
    }

    public override void onEvent(SimpleGUIElement elem)
    {
        if (GameActorPlayer.instance.attMgr.attributePointsToSpend > 0)
        {
            SimpleGUI.instance.showOnlyElementsWithTag("GuiMenuTabs");
            SimpleGUI.instance.showElementsWithTag("GuiIncreaseAtts");
        }
        else
        {
            SimpleGUI.instance.showOnlyElementsWithTag("GuiMenuTabs");
            SimpleGUI.instance.showElementsWithTag("GuiStats");
        }
    }


}

// End of file
