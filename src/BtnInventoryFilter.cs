/*
 * Acts as a filter tab for an inventory window: on first show it sets up its own mesh with an
 * icon, and each event sets the inventory's filter category from the element's int and refreshes
 * the list.
 */
using UnityEngine;

public class BtnInventoryFilter : SimpleEventHandler
{

    public GuiInventory         guiInventoryToFilter;

    public int                  iconId;

    // protected members
    protected bool              initializedIcon;


    public BtnInventoryFilter()
    {

    }




    public override void onShowElement(SimpleGUIElement elem)
    {
        // A negative iconId means no icon is set up.
        if (iconId < 0)
        {
            return;
        }
        // initializedIcon limits the icon setup to the first show.
        if (!initializedIcon)
        {
            initializedIcon = true;
            MyGameMgr.gameIconMgr.configure((SimpleGUIMesh) elem, iconId);
        }

    }

    public override void onEvent(SimpleGUIElement elem)
    {
        guiInventoryToFilter.setFilterCategory(elem.elemInt);
        guiInventoryToFilter.refreshContents();
    }

}
