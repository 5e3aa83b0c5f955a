/*
 * Supplies an extra value for the melee and ranged damage-bonus attributes from the owning actor's
 * state; every other attribute gets 0.
 */
using System;
using UnityEngine;

public class ActorAttributeModifier : AttributeModifier {
	
	protected GameActor actor;
	protected float scratchMod;
	
	public ActorAttributeModifier( GameActor actor ) {
		this.actor = actor;
	}

	public float getModifyValue( Attribute.AttributeId attId ) {
		
		scratchMod = 0.0f;
		if ( attId == Attribute.AttributeId.MELEE_DAMAGE_BONUS ||
				attId == Attribute.AttributeId.RANGE_DAMAGE_BONUS ) {
			// The power-attack bonus counts only until Time.time reaches timePowerAttackBonus;
			// sneaking adds a flat 100 on top.
			if ( Time.time < actor.timePowerAttackBonus ) {
				scratchMod += actor.powerAttackAttMod;
			}
			
			if ( actor.isSneaking ) {
				scratchMod += 100.0f;
			}
		}

		return scratchMod;
	
	}
	
}
