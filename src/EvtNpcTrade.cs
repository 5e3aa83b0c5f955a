using UnityEngine;

/// <summary>
/// Opens the merchant screen with the NPC's goods and waits until the player is done trading.
/// </summary>
public class EvtNpcTrade : CutSceneEvent
{
	protected GameActorNpc npc;

	public static EvtNpcTrade create(GameActorNpc npc)
	{
		EvtNpcTrade a = (EvtNpcTrade)ScriptableObject.CreateInstance(typeof(EvtNpcTrade));
		a.npc = npc;
		return a;
	}

	public override void onActivate(CutScene cs)
	{
		GuiInventoryTrade.instance.initTrade(npc);
		SimpleGUI.instance.showOnlyElementsWithTag(MyGameMgr.TAG_GUI_TRADE);
	}

	public override void onUpdate(CutScene cs)
	{
		if (GuiInventoryTrade.instance.isDone) {
			setComplete();
		}
	}

	public override void onDeactivate(CutScene cs)
	{
		GuiInventoryTrade.instance.hideItemInfo(); // Buy and Sell too, which the selection showed
		SimpleGUI.instance.hideElementsWithTag(MyGameMgr.TAG_GUI_TRADE);
	}
}
