using UnityEngine;

/// <summary>
/// Toggles whether the equipped actor weapon is visible or not.
/// Useful for cut sequences where the player weapon shouldn't be visible, like for the first intro cut sequence.
/// </summary>
public class EvtToggleWeaponVisible : CutSceneEvent
{
	protected string actorName;
	protected bool showWeapon;
	
	public static EvtToggleWeaponVisible create(string actorName, bool showWeapon)
	{
		EvtToggleWeaponVisible a = (EvtToggleWeaponVisible)ScriptableObject.CreateInstance(typeof(EvtToggleWeaponVisible));
		a.actorName = actorName;
		a.showWeapon = showWeapon;
		return a;
	}

	public override void onActivate(CutScene cs)
	{
		GameObject obj = GameObject.Find(actorName);
		if (obj != null) {
			GameActor actor = obj.GetComponent<GameActor>();
			if (actor != null) {
				toggleWeaponVisible(actor, showWeapon);
			}
		}
		setComplete();
	}

	protected void toggleWeaponVisible(GameActor actor, bool isVisible)
	{
		ItemInstance gi = actor.inventory.getEquippedItem(Inventory.EquipSlot.PRIMARY);
		if (gi != null) {
			GameObject weapObj = gi.getPrefab();
			if (weapObj != null) {
				if (isVisible) {
					// Showing restores the weapon to the model's layer; hiding moves it to the
					// hidden layer.
					GameUtil.setLayerRecursively(weapObj, actor.getGameModel().gameObject.layer);
				} else {
					GameUtil.setLayerRecursively(weapObj, MyGameMgr.LAYER_HIDDEN);
				}
			}
		}
	}
}
