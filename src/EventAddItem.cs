/*
 * Inspector component that produces an EvtAddItem carrying gold, item id, quantity (default 1),
 * auto-equip and message flags.
 */
using UnityEngine;

[AddComponentMenu("CutScenes/EventAddItem")]
public class EventAddItem : CutSceneEventSimple
{
	public int					giveGold;
	public string				itemId;
	public int					quantity = 1;
	public bool					autoEquip;
	public bool					showMessage = true;

	public EventAddItem()
	{
	}

	public override CutSceneEvent createEvent()
	{
		return EvtAddItem.create( giveGold, itemId, quantity, autoEquip, showMessage );
	}
}
