using UnityEngine;

/// <summary>
/// The player's first person, third person and equip-screen models; the customisation (skin,
/// hair, head, beard, face) lives in GameModel.
/// </summary>
public class GameModelPlayer : GameModel
{
	public float blendTimeRunToIdle = 0.2f;
}
