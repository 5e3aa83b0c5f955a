/*
 * Puts the caster on a pooled mount model. The effect is persistent, so clearNonPersistent leaves
 * it in place. Activation refuses if the caster is already riding or can't ride here; outside the
 * PLAY state it mounts at once. In PLAY it builds an unskippable cutscene and passes this effect
 * to a mount event in it. createRidable swaps the caster's speed and gravity for the mount's,
 * moves the rider model under the mount's rider bone and registers the effect with the actor.
 * onDeactivate puts the model back, restores player defaults and returns the mount to the pool.
 * Subclasses change only the prefab name.
 */
using UnityEngine;

public class GameEffectRidable : GameEffect
{
	protected GameObject objMount;
	protected GameModelRidable ridableModel; 
	
	/// <summary>
	/// The name is appended to GameModel.RESOURCE_BASE to form the pooled resource path.
	/// </summary>
	protected virtual string getPrefabName()
	{
		return "horse"; 
	}
	
	public override bool isPersistent()
	{
		return true; 
	}

	public override bool onActivate()
	{
		// Already riding
		if (srcActor.isRiding)
			return false; 
	
		if (!srcActor.canRideHere())
		{
			if (srcActor.isPlayer())
				GameEventLog.instance.onGameEvent("You can't ride here."); 
			return false; 
		}
		
		// Create a cut scene for the activation
		if (MyGameMgr.globalState != MyGameMgr.GlobalState.PLAY)
			return createRidable(); 
		
		GameObject objCutScene = new GameObject("CutSceneRidable"); 
		CutScene cutScene = objCutScene.AddComponent<CutScene>(); 
		cutScene.allowSkip = false; 
		cutScene.addEvent(EvtCameraMode.create(CameraMgr.Mode.Free)); 
		cutScene.addEvent(EvtFade.create(2.0f, false, null)); 
		cutScene.addEvent(EvtRidableMount.create(this)); 
		cutScene.addEvent(EvtShowGui.create(MyGameMgr.TAG_GUI_GAME, true)); 
		cutScene.startCutScene(false); 
		// This returns true before the mount exists, so the effect is listed while the cutscene is
		// still running.
		return true; 
	}
	
	public virtual bool createRidable()
	{
		objMount = ObjectPoolMgr.instance.retrieveAutoObject(GameModel.RESOURCE_BASE +  getPrefabName()); 
		objMount.transform.parent = srcActor.myTransform; 
		ridableModel = objMount.GetComponent<GameModelRidable>(); 
		ridableModel.initGameModel(srcActor); 
		
		// The new base speed takes hold only after resetSpeed.
		srcActor.baseSpeed = ridableModel.rideSpeed; 
		srcActor.gravity = ridableModel.gravity; 
		srcActor.resetSpeed(); 
		
		// The rider's model is reparented to the mount bone at the mount's offset, and
		// onDeactivate puts it back under the actor at zero.
		srcActor.getGameModel().transform.parent = ridableModel.getMountPointByName(ridableModel.riderBoneName); 
		srcActor.getGameModel().transform.localPosition = ridableModel.riderBoneOffset; 
		
		// Non-negative gravity marks the actor as flying; for example, a mount with gravity -9.8
		// does not.
		if (ridableModel.gravity >= 0.0f)
			srcActor.isFlying = true; 
		
		GameUtil.setLayerRecursively(ridableModel.gameObject, MyGameMgr.LAYER_PLAYER_MODEL);
		
		// Let event manager know that we have a riding effect applied in case anything needs to be factored in (like wandering box)
		srcActor.setGameEffectRidable(this); 
		
		return true; 
	}
	
	public GameModelRidable getRidableModel()
	{
		return this.ridableModel; 
	}
	
	public override void onDeactivate()
	{
		srcActor.getGameModel().transform.parent = srcActor.myTransform; 
		srcActor.getGameModel().transform.localPosition = Vector3.zero; 
		
		// The player defaults are restored whatever values the actor had before mounting.
		srcActor.baseSpeed = GameActorPlayer.DEFAULT_MOVE_SPEED; 
		srcActor.gravity = GameActorPlayer.DEFAULT_GRAVITY; 
		srcActor.resetSpeed(); 
		
		srcActor.isFlying = false; 
		if (srcActor.isPlayer())
			GameActorPlayer.instance.stopMovement();
			
		ObjectPoolMgr.instance.returnObject(objMount); 
	}
}
