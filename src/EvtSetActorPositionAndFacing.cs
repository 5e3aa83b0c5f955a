/*
 * Cut-scene event that moves a named actor to a Transform's position and yaw, then completes at
 * once. The player is moved through its own setter and can refresh nearby NPCs. Other actors have
 * their transform set directly and can have their controller's seek position reset.
 */
using UnityEngine;

/// <summary>
/// Positions the actor at the specified GameObject's position and facing.
/// </summary>
public class EvtSetActorPositionAndFacing : CutSceneEvent
{
	protected string actorObjName;
	protected Transform tPos;
	protected bool updateSeekPosition;
	protected bool updateNearbyNpcs;

	public static EvtSetActorPositionAndFacing create(string actorObjName, Transform tPos)
	{
		return EvtSetActorPositionAndFacing.create(actorObjName, tPos, false, false);
	}

	public static EvtSetActorPositionAndFacing create(string actorObjName, Transform tPos, bool updateSeekPosition, bool updateNearbyNpcs)
	{
		EvtSetActorPositionAndFacing a = (EvtSetActorPositionAndFacing)ScriptableObject.CreateInstance(typeof(EvtSetActorPositionAndFacing));
		a.actorObjName = actorObjName;
		a.tPos = tPos;
		a.updateSeekPosition = updateSeekPosition;
		a.updateNearbyNpcs = updateNearbyNpcs;
		return a;
	}

	public override void onActivate(CutScene cs)
	{
		GameObject obj = GameObject.Find(actorObjName);
		// A missing object or GameActor leaves everything in place, but the event still completes.
		if (obj != null) {
			GameActor actor = obj.GetComponent<GameActor>();
			if (actor != null) {
				if (actor.isPlayer()) {
					// Only the Y angle of tPos is used, so its pitch and roll are dropped.
					actor.asPlayer().setWorldPositionAndRotation(tPos.position, Quaternion.Euler(0, tPos.eulerAngles.y, 0), false);
					if (updateNearbyNpcs) {
						MyGameMgr.getInstance().updateNearbyNpcs(true);
					}
				} else {				
					actor.myTransform.position = tPos.position;
					actor.myTransform.rotation = Quaternion.Euler(0, tPos.eulerAngles.y, 0);
					if (updateSeekPosition) {
						actor.getStateMgr().getActorController().seekPos = actor.myTransform.position;
						actor.getStateMgr().getActorController().resetPathTimer();
					}
				}
			}
		}
		setComplete();
	}
}
