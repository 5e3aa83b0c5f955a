/*
 * Flips the auto-aim option, stores it in PlayerPrefs as an int, and updates the label to read On
 * or Off.
 */
using UnityEngine;

public class BtnAutoAimToggle : SimpleEventHandler
{
	public BtnAutoAimToggle()
	{

	}

	public override void onEvent(SimpleGUIElement elem)
	{
		// The stored value defaults to 1, so an option that was never set counts as on and the
		// first press turns it off.
		MyGameMgr.optionAutoAim = GameUtil.convertIntToBool(PlayerPrefs.GetInt(MyGameMgr.OPTION_AUTO_AIM, 1));
		MyGameMgr.optionAutoAim = !MyGameMgr.optionAutoAim;
		
		PlayerPrefs.SetInt(MyGameMgr.OPTION_AUTO_AIM, GameUtil.convertBoolToInt(MyGameMgr.optionAutoAim));
		
		updateLabel(elem);
	}
	
	public override void onShowElement(SimpleGUIElement elem)
	{
		updateLabel(elem);
	}
	
	protected void updateLabel(SimpleGUIElement elem)
	{
		if (MyGameMgr.optionAutoAim)
		{
			elem.setLabelText("Auto Aim: On");
		}
		else
		{
			elem.setLabelText("Auto Aim: Off");
		}
	}
}
