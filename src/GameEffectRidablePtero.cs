/*
 * Flying mount variant. For the player, it parents the mount to the camera control transform
 * instead of the actor. It counts as flying for gravity down to -1, which is looser than the base
 * test. At mount time it lifts the actor 3 units and seeds upward motion.
 */
using UnityEngine;

public class GameEffectRidablePtero : GameEffectRidable
{
	protected override string getPrefabName()
	{
		return "pteroMount"; 
	}
	
	public override bool createRidable()
	{
		objMount = ObjectPoolMgr.instance.retrieveAutoObject(GameModel.RESOURCE_BASE +  getPrefabName()); 
		// Only a player actor is cast with asPlayer; other actors get the mount under their own
		// transform.
		if (srcActor.isPlayer())
			objMount.transform.parent = srcActor.asPlayer().getCamControlTransform(); 
		else
			objMount.transform.parent = srcActor.myTransform; 
			
		ridableModel = objMount.GetComponent<GameModelRidable>(); 
		ridableModel.initGameModel(srcActor); 
		
		srcActor.getGameModel().transform.parent = ridableModel.getMountPointByName(ridableModel.riderBoneName); 
		srcActor.getGameModel().transform.localPosition = ridableModel.riderBoneOffset; 
		
		srcActor.baseSpeed = ridableModel.rideSpeed; 
		srcActor.gravity = ridableModel.gravity; 
		srcActor.resetSpeed(); 
		
		// With this looser test, gravity of -0.5 still counts as flying, while -5 does not.
		if (ridableModel.gravity >= -1.0f)
			srcActor.isFlying = true; 
		
		GameUtil.setLayerRecursively(ridableModel.gameObject, MyGameMgr.LAYER_PLAYER_MODEL);
		
		// Seed movement y
		srcActor.getCharacterController().Move(Vector3.up*3.0f); 
		srcActor.moveY = 10.0f; 
		
		srcActor.setGameEffectRidable(this); 
		
		return true;
	}

	public override void onDeactivate()
	{
		srcActor.getGameModel().transform.parent = srcActor.myTransform; 
		srcActor.getGameModel().transform.localPosition = Vector3.zero; 
		// The rider's rotation is also reset here, because the mount bone may have turned the
		// model.
		srcActor.getGameModel().transform.localRotation = Quaternion.identity; 
		
		srcActor.baseSpeed = GameActorPlayer.DEFAULT_MOVE_SPEED; 
		srcActor.gravity = GameActorPlayer.DEFAULT_GRAVITY; 
		
		srcActor.isFlying = false; 
		if (srcActor.isPlayer())
			GameActorPlayer.instance.stopMovement();
			
		ObjectPoolMgr.instance.returnObject(objMount); 
	}
}
