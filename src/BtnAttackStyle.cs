/*
 * Toggles the saved attack style between button and swipe, and keeps the label in step whenever
 * the element is pressed or shown.
 */
using UnityEngine;

public class BtnAttackStyle : SimpleEventHandler
{
	public BtnAttackStyle()
	{

	}
	
	public override void onEvent(SimpleGUIElement elem)
	{
		// The toggle starts from the value stored in PlayerPrefs, defaulting to the button style,
		// rather than from the value held in memory.
		MyGameMgr.ATTACK_STYLE = PlayerPrefs.GetInt(MyGameMgr.OPTION_ATTACK_STYLE, MyGameMgr.ATTACK_STYLE_BUTTON);
		
		if (MyGameMgr.ATTACK_STYLE == MyGameMgr.ATTACK_STYLE_BUTTON)
		{
			MyGameMgr.ATTACK_STYLE = MyGameMgr.ATTACK_STYLE_SWIPE;
		}
		else
		{
			MyGameMgr.ATTACK_STYLE = MyGameMgr.ATTACK_STYLE_BUTTON;
		}
		
		PlayerPrefs.SetInt(MyGameMgr.OPTION_ATTACK_STYLE, MyGameMgr.ATTACK_STYLE);
		
		updateLabel(elem);
	}
	
	public override void onShowElement(SimpleGUIElement elem)
	{
		updateLabel(elem);
	}
	
	protected void updateLabel(SimpleGUIElement elem)
	{
		// ATTACK_STYLE is used directly as the index into ATTACK_STYLE_DESC.
		elem.setLabelText(MyGameMgr.ATTACK_STYLE_DESC[MyGameMgr.ATTACK_STYLE]);
	}
}
