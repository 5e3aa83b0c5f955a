using UnityEngine;

/// <summary>
/// A mount: GameEffectRidable hangs the rider's model on riderBoneName (plus riderBoneOffset) and
/// gives the rider this speed and gravity; a gravity of zero or more makes the mount fly.
/// </summary>
public class GameModelRidable : GameModel
{
	public float rideSpeed = 8.0f;
	public float gravity = -9.8f;
	public string riderBoneName = GameModel.MOUNT_SPINE;
	public Vector3 riderBoneOffset;
	public Vector3 cameraBoneOffset;

	public override void onLanded()
	{
		queueAnimation(ANIM_LAND, landAnimBlendTime);
	}
}
