/*
 * Tracks when an actor may act next against Unity's Time.time. reset schedules the next action one
 * interval ahead, delays push it later, and isReady and getTimeTilNextAction compare it with the
 * current time.
 */
using UnityEngine;

public class ActionTimer
{
	GameActor actor;
	public float timeNextAction;
	public float timeLastReset;
	public float interval;

	public ActionTimer (GameActor actor, float interval)
	{
		this.actor = actor;
		this.timeNextAction = 0;
		this.interval = interval;
	}

	public Actor getActor()
	{
		return actor;
	}
	public void reset()
	{
		// With Time.time at 10 and an interval of 2, the timer becomes ready at 12.
		timeNextAction = Time.time+interval;
		timeLastReset = Time.time;
	}

	public void resetWithInterval(float interval)
	{
		this.interval = interval;
		reset();
	}

	public void addDelay(float delay)
	{
		timeNextAction += delay;
	}

	public void setMinDelayFromNow(float delay)
	{
		// This only moves the ready time later, never earlier.
		if( timeNextAction < Time.time+delay ) {
			timeNextAction = Time.time+delay;
		}
	}

	public bool isReady()
	{
		if( Time.time >= timeNextAction )
		{
			return true;
		}
		return false;
	}

	// Returns equal or more than zer0
	public float getTimeTilNextAction()
	{
		if( (timeNextAction - Time.time) > 0 ) {
			return timeNextAction - Time.time;
		}

		return 0;
	}

	public bool hasTimeElapsedSinceReset(float f)
	{
		if( Time.time > timeLastReset + f )
		{
			return true;
		}
		return false;
	}
}
