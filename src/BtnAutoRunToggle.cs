/*
 * Flips the auto-run option, stores it in PlayerPrefs as an int, and updates the label to read On
 * or Off.
 */
using UnityEngine;

public class BtnAutoRunToggle : SimpleEventHandler
{
	public BtnAutoRunToggle()
	{

	}

	public override void onEvent(SimpleGUIElement elem)
	{
		// The stored value defaults to 1, so an option that was never set counts as on and the
		// first press turns it off.
		MyGameMgr.optionAutoRun = GameUtil.convertIntToBool(PlayerPrefs.GetInt(MyGameMgr.OPTION_AUTO_RUN, 1));
		MyGameMgr.optionAutoRun = !MyGameMgr.optionAutoRun;
		
		PlayerPrefs.SetInt(MyGameMgr.OPTION_AUTO_RUN, GameUtil.convertBoolToInt(MyGameMgr.optionAutoRun));
		
		updateLabel(elem);
	}
	
	public override void onShowElement(SimpleGUIElement elem)
	{
		updateLabel(elem);
	}
	
	protected void updateLabel(SimpleGUIElement elem)
	{
		if (MyGameMgr.optionAutoRun)
		{
			elem.setLabelText("Auto Run: On");
		}
		else
		{
			elem.setLabelText("Auto Run: Off");
		}
	}
}
