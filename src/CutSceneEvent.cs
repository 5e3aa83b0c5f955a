/*
 * Base class for cut scene steps, created as ScriptableObject instances. CutScene activates each
 * one, updates it every frame until it is marked complete, then deactivates it.
 */
using UnityEngine;

public class CutSceneEvent : ScriptableObject
{
	protected bool		isCompleted;

	public CutSceneEvent()
	{
	}

	public static CutSceneEvent fromTypeName( string s )
	{
		return (CutSceneEvent)ScriptableObject.CreateInstance( s );
	}

	public bool isComplete()
	{
		return isCompleted;
	}

	/// <summary>
	/// By default an event finishes on activation; subclasses that need time must avoid calling
	/// this base.
	/// </summary>
	public virtual void onActivate( CutScene cs ) { setComplete(); }
	public virtual void onUpdate( CutScene cs ) {}
	public virtual void onDeactivate( CutScene cs ) {}
	public virtual void onContinue( CutScene cs ) {}
	public virtual void onSkip( CutScene cs ) {}

	protected void setComplete()
	{
		isCompleted = true;
	}
}
