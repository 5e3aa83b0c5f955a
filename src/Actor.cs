/*
 * Base behaviour for positioned actors. It holds the transform and character controller and tracks
 * a movement state whose setter calls the overridable onMoveStateChange hook only on a real
 * change. It also offers distance and facing tests against world positions.
 */
using UnityEngine;

public class Actor : GameBehaviourPersistent
{
	public static float THRESHHOLD_AT_POSITION = 0.5f;

	public enum MoveState
	{
		IDLE,
		MOVE_FORWARD,
		MOVE_BACK,
		STRAFE_LEFT,
		STRAFE_RIGHT,
		CHARGE,
		FALL,
		CLIMB_IDLE,
		CLIMB,
		SWIM_IDLE,
		SWIM,
		SNEAK,
		SEARCH,
		DEAD,
	}
	public Transform myTransform;
	protected CharacterController controller;

	MoveState myMoveState;
	protected Vector3 tmpPos;

	public MoveState moveStateBase
	{
		get {
			return myMoveState;
		}
		set {
			// The hook runs before the field is written, so moveStateBase still returns the old
			// state inside the hook.
			if( value != myMoveState )
			{
				onMoveStateChange(myMoveState, value);
			}
			myMoveState = value;
		}
	}	
	void Awake()
	{
	}
	
	public virtual void onMoveStateChange(MoveState moveStateOld, MoveState moveStateNew)
	{
	}

	public virtual void onAction(string sData1, string sData2, int nData, float fData)
	{
	}
	
	public CharacterController getCharacterController()
	{
		return controller;
	}

	public bool isAtPosition( Vector3 pos )
	{
		if( Vector3.Distance( myTransform.position, pos ) < THRESHHOLD_AT_POSITION )
		{
			return true;
		}
		return false;
	}

	public bool isAtPositionIgnoreY( Vector3 pos )
	{
		return isAtPositionIgnoreY( pos, THRESHHOLD_AT_POSITION );
	}

	public bool isAtPositionIgnoreY( Vector3 pos, float threshhold )
	{
		// The target is lifted to the actor's own height so only horizontal distance counts;
		// tmpPos is a shared scratch field.
		tmpPos = pos;
		tmpPos.y = myTransform.position.y;
		if( Vector3.Distance( myTransform.position, tmpPos ) < threshhold )
		{
			return true;
		}
		return false;
	}

	public bool isInRangePosition( Vector3 pos, float range )
	{
		if( Vector3.Distance( myTransform.position, pos ) < range )
		{
			return true;
		}
		return false;
	}

	public bool isPositionInView(Vector3 pos)
	{
		return isPositionInView(pos, 0.85f);
	}

	public bool isPositionInView(Vector3 pos, float minDotProduct)
	{
		tmpPos = pos-myTransform.position;
		// Height is dropped from the offset, and its normalized direction is dotted with forward.
		// The default of 0.85 accepts about 32 degrees either side. A target at the actor's own
		// spot normalizes to zero and fails any positive threshold.
		tmpPos.y = 0;
		
		if( Vector3.Dot(myTransform.forward, tmpPos.normalized ) >= minDotProduct)
		{
			return true;
		}
		return false;
	}
}
