/*
 * Each time it is shown, labels the element with an attribute's name and the player's integer
 * value for it, joined by SimpleText.getTextWithSpacer with 20 as its third argument; events do
 * nothing.
 */
using UnityEngine;

public class BtnSkillSummary : SimpleEventHandler
{
    public Attribute.AttributeId        attId;

    public BtnSkillSummary()
    {
    }

    public override void onEvent(SimpleGUIElement elem)
    {

    }

    public override void onShowElement(SimpleGUIElement elem)
    {
        string str;

        str = SimpleText.getTextWithSpacer(Attribute.attInfo[attId].name,
                                           GameActorPlayer.instance.attMgr.getAttributeValueInt(attId).ToString(),
                                           20);
        elem.setLabelText(str);
    }

}

// End of file
