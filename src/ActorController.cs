using UnityEngine;

/// <summary>
/// Walks its NPC toward seekPos every frame through GameActor.doMovement (CharacterController).
/// A walk to one seekPos that lasts longer than maxPathTime is given up: seekPos becomes the spot
/// the actor stands on, so states waiting for arrival go on. resetPathTimer starts the walk anew.
/// </summary>
public class ActorController : MonoBehaviour
{
	public Vector3 seekPos;
	public float maxPathTime = 10.0f;

	protected GameActor actor;
	protected Vector3 pathPos;
	protected float timePathStart;

	void Awake()
	{
		actor = GetComponent<GameActor>();
		seekPos = transform.position;
	}

	public void resetPathTimer()
	{
		pathPos = seekPos;
		timePathStart = Time.time;
	}

	void Update()
	{
		// the actor is ready once GameMgr has initialised it (model and timers)
		if (actor.getGameModel() == null || actor.timerMove == null)
			return;

		if (seekPos != pathPos)
			resetPathTimer();
		else if (Time.time - timePathStart > maxPathTime)
			seekPos = actor.myTransform.position;

		// a flier climbs or sinks toward seekPos.y (doMovement takes moveY as its vertical speed), at most at its speed
		if (actor.isFlying && !actor.isDead())
			actor.moveY = Mathf.Clamp(seekPos.y - actor.myTransform.position.y, -actor.speed, actor.speed);

		if (actor.isDead() || actor.isAtPositionIgnoreY(seekPos))
		{
			actor.moveDir = Vector3.zero;
			if (!actor.isDead())
				actor.moveStateBase = Actor.MoveState.IDLE;
		}
		else
		{
			actor.updateMoveDir(seekPos);
			if (actor.moveStateBase == Actor.MoveState.IDLE)
				actor.moveStateBase = Actor.MoveState.MOVE_FORWARD;
		}
		actor.doMovement();

		if (!actor.isDead())
			actor.gameEffectMgr.onFrame();
	}
}
