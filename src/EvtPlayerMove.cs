using UnityEngine;

/// <summary>
/// Turns the player's auto move on or off and sets the player's move speed scale.
/// </summary>
public class EvtPlayerMove : CutSceneEvent
{
	protected bool autoMoveState;
	protected float moveSpeedScale;


	public static EvtPlayerMove create(bool autoMoveState, float moveSpeedScale)
	{
		EvtPlayerMove a = (EvtPlayerMove)ScriptableObject.CreateInstance(typeof(EvtPlayerMove));
		a.autoMoveState = autoMoveState;
		a.moveSpeedScale = moveSpeedScale;
		return a;
	}

	public override void onActivate(CutScene cs)
	{
		if (autoMoveState) {
			// Vector2.up is passed as the auto move input, so auto move always heads the same
			// input direction.
			GameActorPlayer.instance.processAutoMove(Vector2.up);
		} else {
			GameActorPlayer.instance.clearAutoMove();
		}

		// Applied in both branches, so the speed scale changes even when auto move is cleared.
		GameActorPlayer.instance.setMoveSpeedScaleImmediate(this.moveSpeedScale);

		setComplete();
	}


}
