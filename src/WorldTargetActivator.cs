/*
 * Sets objToActivate to activeState when the sibling WorldTarget is destroyed. It does the same
 * when a restore finds the target already destroyed, so the change holds across loaded saves. Hits
 * are ignored.
 */
using UnityEngine;

public class WorldTargetActivator : WorldTargetListener 
{
	public GameObject objToActivate;
	public bool activeState = true;
	
	private void Awake()
	{
		WorldTarget wt = GetComponent<WorldTarget>();
		wt.addListener(this);
	}
	
	public override	void onWorldTargetHit()
	{
	}
	
	public override	void onWorldTargetDestroy()
	{
		doActivate();
	}
	
	public override void onWorldTargetRestore()
	{
		WorldTarget wt = GetComponent<WorldTarget>();
		if (wt.hasBeenDestroyed()) {
			doActivate();
		}
	}
	
	protected void doActivate() 
	{
		objToActivate.SetActiveRecursively(activeState);
	}
	
}
