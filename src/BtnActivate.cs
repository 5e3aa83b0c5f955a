/*
 * Button handler, reachable through a static instance set in Awake, that activates the player's
 * current look target when released and swaps its own icon.
 */
using UnityEngine;

public class BtnActivate : SimpleEventHandler
{
	public static BtnActivate instance;
	public static int ICON_HAND = 13;
	public static int ICON_TALK = 14;
	public static int ICON_EMPTY;
	protected SimplePushButton myButton;

	public BtnActivate()
	{

	}

	private void Awake()
	{
		instance = this;
		myButton = GetComponent<SimplePushButton>();
	}
	
	public override void onEvent(SimpleGUIElement elem)
	{
		if (myButton.btnState  == SimpleButton.ButtonState.BTN_RELEASED)
		{
			GameActorPlayer.instance.getSwipeLook().activateLookTarget();
		}
	}
	
	public void setIcon(int iconId)
	{		
		// ICON_EMPTY is never assigned, so it is 0: id 0 hides the button, and any other id
		// configures the icon and shows it.
		if (iconId != ICON_EMPTY)
		{
			MyGameMgr.gameIconMgr.configure(myButton, iconId);
			myButton.show(true);
		}
		else
		{
			myButton.hide(true);
		}
	}
	
}
