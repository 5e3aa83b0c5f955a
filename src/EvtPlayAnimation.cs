/*
 * Cut-scene event that starts a named animation clip, either on a GameObject passed in or on the
 * model of an actor found by name when the event activates. onActivate finds the target and sets
 * the clip's time, layer, wrap mode and speed. It then starts the clip. If waiting was requested,
 * onUpdate completes the event once the clip's computed playing time has passed.
 */
using UnityEngine;

/// <summary>
/// Plays the specified animation. Can be set played on the actor or on any GameObject.
/// </summary>
public class EvtPlayAnimation : CutSceneEvent
{
	/// <summary>
	/// When null, onActivate looks up actorNameToAnimate and stores that actor's model object here.
	/// </summary>
	protected GameObject objToAnimate;
	protected string actorNameToAnimate;
	protected string animName;
	protected bool waitForAnimationFinish;
	/// <summary>
	/// Time.time at which the clip is expected to end. It is set only when waitForAnimationFinish
	/// is on.
	/// </summary>
	protected float timeFinish;
	protected int animLayer;
	protected float animSpeed;
	protected WrapMode animWrapMode = WrapMode.Once;
	protected bool useActorModelIfFound;

	public static EvtPlayAnimation create(string animName, GameObject objToAnimate, bool waitForAnimationFinish, int animLayer, float animSpeed, WrapMode animWrapMode, bool useActorModelIfFound)
	{
		EvtPlayAnimation a = (EvtPlayAnimation)ScriptableObject.CreateInstance(typeof(EvtPlayAnimation));
		a.objToAnimate = objToAnimate;
		a.animName = animName;
		a.animLayer = animLayer;
		a.animSpeed = animSpeed;
		a.waitForAnimationFinish = waitForAnimationFinish;
		a.animWrapMode = animWrapMode;
		a.useActorModelIfFound = useActorModelIfFound;
		return a;
	}

	public static EvtPlayAnimation create(string animName, string actorNameToAnimate, bool waitForAnimationFinish, int animLayer, float animSpeed, WrapMode animWrapMode, bool useActorModelIfFound)
	{
		EvtPlayAnimation a = (EvtPlayAnimation)ScriptableObject.CreateInstance(typeof(EvtPlayAnimation));
		a.objToAnimate = null;
		a.actorNameToAnimate = actorNameToAnimate;
		a.animName = animName;
		a.animLayer = animLayer;
		a.animSpeed = animSpeed;
		a.waitForAnimationFinish = waitForAnimationFinish;
		a.animWrapMode = animWrapMode;
		a.useActorModelIfFound = useActorModelIfFound;
		return a;
	}

	public override void onActivate(CutScene cs)
	{
		// Stays null when objToAnimate was already set, so queueAnimation is only used for an
		// actor found by name in this activation.
		GameModel gm = null;
		if (objToAnimate == null) {
			//first try to find actor name
			GameObject obj = GameObject.Find(actorNameToAnimate);
			Debug.Log("actor name to animate: " + this.actorNameToAnimate);
			gm = obj.GetComponent<GameActor>().getGameModel();
			objToAnimate = gm.gameObject;
		}
		// Rewinding to zero makes the clip start from its beginning even if it played before.
		objToAnimate.animation[animName].time = 0.0f;
		objToAnimate.animation[animName].layer = animLayer;
		objToAnimate.animation[animName].wrapMode = animWrapMode;
		objToAnimate.animation[animName].speed = animSpeed;
		if (useActorModelIfFound && gm != null) {
			gm.queueAnimation(animName);
		} else {
			objToAnimate.animation.CrossFade(animName);
		}


		if (!waitForAnimationFinish) {
			setComplete();
		} else {
			// Playing time is length divided by speed. For example, a 2 s clip at speed 0.5 ends 4
			// s after activation.
			timeFinish = Time.time + (objToAnimate.animation[animName].length / objToAnimate.animation[animName].speed);
		}
	}

	public override void onUpdate(CutScene cs)
	{
		if (waitForAnimationFinish && Time.time > timeFinish) {
			setComplete();
		}
	}

	public override void onDeactivate(CutScene cs)
	{

	}

}
