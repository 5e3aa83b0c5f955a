/*
 * Melts an ice barrier on the first accepted hit of its WorldTarget by animating the material's
 * dissolve value. It then forces the target's destruction at the last hit point as fire damage.
 * isMelting stops later hits from starting a second melt.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WorldTargetIceBarrier : WorldTargetListener 
{
	protected bool isMelting;
	
	private void Awake()
	{
		WorldTarget wt = GetComponent<WorldTarget>();
		wt.addListener(this);
	}
	
	public override	void onWorldTargetHit()
	{
		if (!isMelting) {
			isMelting = true;
			StartCoroutine(meltIce());
		}
	}
	
	protected IEnumerator meltIce() 
	{
		renderer.material.SetFloat(GameModel.PROP_DISSOLVE_POWER, 1);
		
		bool done = false;
		float timeElapsed = 0;
		while (!done)
		{
			timeElapsed += Time.deltaTime;
			// t grows over 1.5 seconds and is clamped at 1.1 after 1.65 seconds, so the dissolve
			// value falls from 1.5 to 0.4.
			float t = timeElapsed/1.5f;
			if (t >= 1.1f) {
				t = 1.1f;
				done = true;
			}
			renderer.material.SetFloat(GameModel.PROP_DISSOLVE_POWER, 1.5f-t);
			
			yield return null;
		}
		

		WorldTarget wt = GetComponent<WorldTarget>();
		// force destruction
		wt.forceDestroy(wt.getLastHitPos(), ItemDef.DamageType.FIRE);

	}
	
}
