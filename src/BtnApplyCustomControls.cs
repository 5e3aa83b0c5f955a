/*
 * Applies the option settings, then returns during play to the game menu with its tabs, or
 * otherwise to the full main menu if saves exist and to the simple one if not.
 */
using UnityEngine;

public class BtnApplyCustomControls : SimpleEventHandler
{
	public BtnApplyCustomControls()
	{

	}

	public override void onEvent(SimpleGUIElement elem)
	{
		MyGameMgr.getInstance().applyOptions();
		
		if (MyGameMgr.globalState == MyGameMgr.GlobalState.PLAY)
		{
			SimpleGUI.instance.showOnlyElementsWithTags("GuiMenuTabs", "GuiGameMenu");
		}
		else
		{
			if (MainMenuInit.instance.hasSaves)
				SimpleGUI.instance.showOnlyElementsWithTag("GuiMainMenu");
			else
				SimpleGUI.instance.showOnlyElementsWithTag("GuiMainMenuSimple");
		}
	}
}
