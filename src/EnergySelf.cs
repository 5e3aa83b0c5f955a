/*
 * For a living caster, adds 50% of max mana at level 1, 75% at level 2 or all of it at level 3,
 * truncated to int, and returns false, so the manager never lists it.
 */
using UnityEngine;

public class EnergySelf : GameEffect
{
	public override bool onActivate()
	{
		if (!srcActor.isDead())
		{
			if (effectLevel == 1)
				srcActor.applyManaChange((int)(0.5f*srcActor.getMaxMana()), null); 
			else if (effectLevel == 2)
				srcActor.applyManaChange((int)(0.75f*srcActor.getMaxMana()), null); 
			else if (effectLevel == 3)
				srcActor.applyManaChange(srcActor.getMaxMana(), null); 
		}
	
		return false; 
	}
}
