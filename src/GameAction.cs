/*
 * Holds one action an actor performs: its type, its string and integer data, and its start and
 * finish times, which init resets together so one instance can be reused.
 */
using UnityEngine;

public class GameAction {
	
	public enum ActionType {
		NONE,
		MELEE_ATTACK,
		RANGE_ATTACK,
		MAGIC_ATTACK,
		ABILITY
	}

	public GameActor actor;
	public ActionType actionType;
	public string sData;
	public int nData;
	public bool canInterrupt;
	public float timeStart;
	public float timeFinish;
	public bool wasInterrupted;
	
	public GameAction( GameActor actor, ActionType actionType ) {
		this.actor = actor;
		this.actionType = actionType;
	}
	
	public void init( ActionType type, string sData, int nData, bool canInterrupt, float duration ) {
		actionType = type;
		this.sData = sData;
		this.nData = nData;
		this.canInterrupt = canInterrupt;
		this.timeStart = Time.time;
		this.timeFinish = timeStart + duration;
		this.wasInterrupted = false;	
	}
	
	/// <summary>
	/// Marks the action as interrupted only when canInterrupt was set; otherwise the call does
	/// nothing.
	/// </summary>
	public virtual void onInterrupt() {
		if ( !canInterrupt ) {
			return;
		}
		wasInterrupted = true;
	}
}
