/*
 * A GUI event handler whose onEvent has an empty body.
 */
using UnityEngine;

public class BtnCM : SimpleEventHandler
{
	public BtnCM ()
	{
	}

    public override void onEvent(SimpleGUIElement elem)
    {
    }
}


//end of file
