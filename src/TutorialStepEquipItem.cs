/// <summary>
/// Completes when the equipment slot for the item's type holds an item whose definition id equals
/// itemId; its preInit does nothing.
/// </summary>
public class TutorialStepEquipItem: TutorialStep {
	
	protected string itemId;

	public TutorialStepEquipItem (string id, string txt, string itemId): base (id, txt) {
		this.itemId = itemId;
	}
	
	public override void preInit () {
	}
	
	public override bool isComplete () {
		ItemDef def = ItemDefMgr.getItemDef(itemId);
		ItemInstance inst = GameActorPlayer.instance.inventory.getEquippedItem (ItemDefMgr.getEquipSlotFromItemType (def.type));
		if (inst != null && inst.def.id == itemId) {
			return true;
		}
		return false;
	}
}
