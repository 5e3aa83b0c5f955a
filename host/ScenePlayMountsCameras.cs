using UnityEngine;

/// <summary>
/// The extra parts of StartGame for mounts, cameras and the inventory screen: the billing start, the inventory's
/// item models and its filter bar, the swipe that turns the paused view around the player and the tap beside
/// the list that clears its selection.
/// </summary>
public static class ScenePlayMountsCameras
{
	public static void buildGui(GameObject gui)
	{
		gui.transform.parent.gameObject.AddComponent<InitGooglePurchaseApi>();
		GuiInventoryEquip equip = Build.get<GuiInventoryEquip>(gui);
		SimpleGUIContainer list = equip.GetComponent<SimpleGUIContainer>();
		list.prefabPoolGuiElement = Prefabs.guiEntry(typeof(ObjectInventoryModel), "GuiInventory");
		equip.filterContainer.gameObject.AddComponent<GuiInventoryFilterPanel>();
		Build.elem<SwipeLookInventory>(gui, "SwipeLookInventory", "GuiInventory", 0.5f, 0.5f);
		TapClearSelection clear = Build.elem<TapClearSelection>(gui, "TapClearSelection", "GuiInventory", 0.5f, 0.5f);
		clear.guiLayer = -5; // under the screen's buttons and list
		clear.containerClearSelection = list;
	}
}
