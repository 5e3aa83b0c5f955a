/*
 * Hides the attribute-points button whenever it is shown while the player has no attribute points
 * left to spend.
 */
using UnityEngine;

public class BtnAttPointsListener : SimpleEventHandler
{
	public BtnAttPointsListener()
	{

	}
	
	void Start()
	{
		
	}

	public override void onShowElement(SimpleGUIElement elem)
	{
		if (elem.isEnabled && GameActorPlayer.instance.attMgr.attributePointsToSpend < 1)
		{
			elem.hide(true);
		}
	}
	
}
