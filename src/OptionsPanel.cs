/*
 * Registers the graphics quality option on Awake with four labelled values, and cycles to the next
 * value when a "NextQuality" event arrives.
 */
using UnityEngine;

public class OptionsPanel : SimpleEventHandler
{
	public enum GraphicsQuality
	{
		LOW,
		MEDIUM,
		HIGH,
		VERY_HIGH
	}

	void Awake()
	{
		string[] values = { "Low", "Medium", "High", "Very High" };
		// The ids follow the enum order, 0 to 3, and each is paired with the label at the same
		// index.
		int[] ids = { (int)GraphicsQuality.LOW, (int)GraphicsQuality.MEDIUM, (int)GraphicsQuality.HIGH, (int)GraphicsQuality.VERY_HIGH };
		// The default is VERY_HIGH.
		GameVarMgr.registerOptionInt("GraphicsQuality", values, ids, (int)GraphicsQuality.VERY_HIGH );
	}

	public override void onEvent(SimpleGUIElement elem)
	{
		if (elem.elemData1 == "NextQuality")
		{
			GameVarMgr.cycleOptionVar("GraphicsQuality");
		}
	}
}
