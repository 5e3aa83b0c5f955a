using UnityEngine;

/// <summary>
/// Adds gold equal to effectLevel to the player, whoever the source actor is.
/// </summary>
public class GameEffectGold : GameEffect
{
	public override bool onActivate()
	{
		GameActorPlayer.instance.inventory.modifyGold(this.effectLevel); 
		// One-shot: returning false keeps it out of the active list.
		return false; 
	}
}
