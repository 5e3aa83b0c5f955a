using UnityEngine;

/// <summary>
/// Positions the actor at the specified angle facing.
/// </summary>
public class EvtSetActorFacing : CutSceneEvent
{
	protected string actorObjName;
	protected float angleY;
	protected bool lerp; // NOT CURRENTLY SUPPORTED

	public static EvtSetActorFacing create(string actorObjName, float angleY, bool lerp)
	{
		EvtSetActorFacing a = (EvtSetActorFacing)ScriptableObject.CreateInstance(typeof(EvtSetActorFacing));
		a.actorObjName = actorObjName;
		a.angleY = angleY;
		a.lerp = lerp;
		return a;
	}

	public override void onActivate(CutScene cs)
	{
		// With lerp set, nothing happens and the event completes at once, since lerp is not supported.
		if (!lerp) {
			GameActor actor = GameObject.Find(actorObjName).GetComponent<GameActor>();
			if (actor.isPlayer()) {
				// The player is rotated through its own setter; other actors get their transform
				// rotated directly.
				actor.asPlayer().setWorldRotation(Quaternion.Euler(0, angleY, 0));
			} else {
				actor.myTransform.rotation = Quaternion.Euler(0, angleY, 0);
			}

			
		}
		setComplete();
	}
}
