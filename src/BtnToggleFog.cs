/*
 * Flips Unity's global fog setting on each button event.
 */
using UnityEngine;

public class BtnToggleFog : SimpleEventHandler
{
    public BtnToggleFog()
	{
	}

	public override void onEvent(SimpleGUIElement elem)
	{
		RenderSettings.fog = !RenderSettings.fog;
	}
}
