using UnityEngine;

/// <summary>
/// The customise screen's swipe area that turns the player, and the inventory (equip) model driven by a
/// ManualAnimator, so its pose keeps moving while the game is paused.
/// </summary>
public static class SceneOptionsCharacterMore
{
	public static void buildGui(GameObject gui)
	{
		Build.elem<SwipeLookCustomize>(gui, "SwipeLookCustomize", "GuiCustomize", 0.5f, 0.5f);
	}

	public static GameObject playerModel(GameObject model)
	{
		if (model.name == "mainDudeEquip") model.AddComponent<ManualAnimator>();
		return model;
	}
}
