/*
 * Opens the platform's achievements screen through Social whenever the button fires.
 */
using UnityEngine;

public class BtnAchievements : SimpleEventHandler
{
	public BtnAchievements()
	{

	}

	public override void onEvent(SimpleGUIElement elem)
	{
		Social.ShowAchievementsUI();
	}
}
