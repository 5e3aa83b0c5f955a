/*
 * For a living caster, heals 50% of max health at level 1, 75% at level 2 or all of it at level 3,
 * truncated to int, and returns false.
 */
using UnityEngine;

public class HealSelf : GameEffect
{
	public override bool onActivate()
	{
		if (!srcActor.isDead())
		{
			if (effectLevel == 1)
				srcActor.applyHealthChange((int)(0.5f*srcActor.getMaxHealth()), null); 
			else if (effectLevel == 2)
				srcActor.applyHealthChange((int)(0.75f*srcActor.getMaxHealth()), null); 
			else if (effectLevel == 3)
				srcActor.applyHealthChange(srcActor.getMaxHealth(), null); 
		}
	
		return false; 
	}
}
