/*
 * Returns to the main menu only after the player confirms a dialog.
 */
using UnityEngine;

public class BtnReturnToMainMenu : SimpleEventHandler
{

    // protected members
    protected float timeLastFired;

    public BtnReturnToMainMenu()
    {
    }

    void Awake()
    {
    }

    public override void onEvent(SimpleGUIElement elem)
    {
        // The dialog is given this handler and the labels MainMenuReturn and Cancel. A value of
        // MainMenuReturn goes straight to the menu, Cancel does nothing, and any other elemData1
        // opens the dialog.
        if (elem.elemData1 == "MainMenuReturn")
        {
            MyGameMgr.getInstance().returnToMainMenu();
        }
        else if (elem.elemData1 != "Cancel")
        {
            GuiConfirmDialog.instance.showConfirmDialog(this, false, "Quit without saving?",
                                                        null, 
                                                        "MainMenuReturn",
                                                        "Cancel",
                                                        1.0f);

        }
    }
}
