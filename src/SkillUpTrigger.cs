/*
 * When the player enters, sets the chosen attribute's base to the maximum skill level for the
 * player's current level.
 */
using UnityEngine;

public class SkillUpTrigger : MonoBehaviour
{
	public Attribute.AttributeId attId;
	
	// Use this for initialization
	void Start ()
	{
	
	}
	void OnTriggerEnter(Collider other)
	{
		
		if(other.gameObject.layer == MyGameMgr.LAYER_PLAYER)
		{
			GameActorPlayer.instance.attMgr.getAttribute(attId).setBase(MyGameMgr.getMaxSkillLevel(GameActorPlayer.instance.level));	
		}
	}
}
