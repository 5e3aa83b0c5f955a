/*
 * Caches its push button on Awake, but its event handler has an empty body, so presses have no
 * effect here.
 */
using UnityEngine;

public class BtnSpecial : SimpleEventHandler
{
    // protected variables
    protected SimplePushButton          myButton;

    public BtnSpecial()
    {
    }

    void Awake()
    {
        myButton = GetComponent<SimplePushButton>();
    }


    public override void onEvent(SimpleGUIElement elem)
    {
    }



}
