/*
 * Adds effectLevel to the player's unspent talent points and returns false, so it is never listed.
 */
using UnityEngine;

public class GameEffectTalentPoints : GameEffect
{
	public override bool onActivate()
	{
		GameActorPlayer.instance.talentMgr.talentPointsToSpend += this.effectLevel; 
		return false; 
	}
}
