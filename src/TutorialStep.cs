/*
 * Base tutorial step: onInit shows msg in the InfoPanel and applies any highlight, and the step
 * counts as complete once the panel is no longer shown.
 */
using UnityEngine;

public class TutorialStep
{
	public string id;
	public string msg;
	public bool showHilight;
	public Vector2 posHilight;
	
	public TutorialStep (string id, string msg)
	{
		this.id = id;
		this.msg = msg;
	}
	
	public virtual bool shouldStart () {
		return true;
	}
	
	public virtual void preInit () {
	}
	
	public virtual void onInit () {
		InfoPanel.instance.showInfoMessage ("Tutorial", msg);
		updateHilight ();
	}
	
	public virtual void onUpdate () {
	}
	
	public virtual bool isComplete () {
		return !InfoPanel.instance.isShown ();
	}
	
	public virtual void onComplete () {
	}
	
	/// <summary>
	/// Takes effect the next time updateHilight runs, which onInit does.
	/// </summary>
	public void setHilightInfo (Vector2 pos) {
		showHilight = true;
		posHilight = pos;
	}
	
	public void updateHilight () {
		if (showHilight) {
			InfoPanel.instance.showHilight (posHilight, true);
		} else {
			InfoPanel.instance.hideHilight ();
		}		
	}
}
