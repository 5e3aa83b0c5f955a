/*
 * Applies the option settings, then returns to the menu the player came from: the game menu during
 * play, the main menu otherwise.
 */
using UnityEngine;

public class BtnApplyOptions : SimpleEventHandler
{
	public BtnApplyOptions()
	{

	}

	public override void onEvent(SimpleGUIElement elem)
	{
		MyGameMgr.getInstance().applyOptions();
		
		if (MyGameMgr.globalState == MyGameMgr.GlobalState.PLAY)
		{
			// Only touch input, real or simulated, gets the menu tabs shown alongside the game
			// menu.
			if (InputHandler.inputMode == InputHandler.InputMode.TOUCH || InputHandler.inputMode == InputHandler.InputMode.TOUCH_SIMULATE)
			{
				SimpleGUI.instance.showOnlyElementsWithTags("GuiMenuTabs", "GuiGameMenu");
			}
			else
			{
				SimpleGUI.instance.showOnlyElementsWithTag("GuiGameMenu");
			}
		}
		else
		{
			// The full main menu is shown only when saves exist; without them the simple variant
			// is used.
			if (MainMenuInit.instance.hasSaves)
				SimpleGUI.instance.showOnlyElementsWithTag("GuiMainMenu");
			else
				SimpleGUI.instance.showOnlyElementsWithTag("GuiMainMenuSimple");
		}
	}
}
