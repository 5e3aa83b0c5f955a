/*
 * Runs a portal sequence from Start. It pulls every living NPC toward tTargetPos until none is
 * still active, then draws the player in until within 1.5 units, knocks the player down, and sets
 * isCompleted. Enemy or friendly colliders entering the trigger are deactivated with their
 * children and replaced by a hit effect that is destroyed after two seconds. The static instance
 * refers to the most recently started portal.
 */
using System.Collections;
using UnityEngine;


public class PortalEffect : MonoBehaviour
{
	public static PortalEffect instance;
	public bool isCompleted;
	public Transform tTargetPos;
	public GameObject objHitEffect;

	// Use this for initialization
	void Start ()
	{	
		instance = this;
		isCompleted  = false;
		
		StartCoroutine(doPortalEffect());
	}
	
	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.layer == MyGameMgr.LAYER_ENEMY || other.gameObject.layer ==  MyGameMgr.LAYER_FRIENDLY)
		{
			other.gameObject.SetActiveRecursively(false);
			GameObject obj = (GameObject)Instantiate(objHitEffect);
			obj.transform.position  = other.transform.position;
			Destroy(obj, 2);
		}
	}
	
	IEnumerator doPortalEffect()
	{
		bool done = false;
		int activeNpcCount = 0;
		while (!done)
		{
			activeNpcCount = 0;
			foreach (GameActorNpc actorNpc in GameActorNpc.listAllNpc)
			{
				if (!actorNpc.isDead())
				{
					if (actorNpc.gameObject.active)
					{
						activeNpcCount++;
					}
					
					// Models with ragdoll death become ragdolls and are pushed by a force of
					// magnitude 2 toward the target plus a random torque. Other NPCs are moved
					// straight by lerp and tumbled about their local x axis.
					if (actorNpc.getGameModel().getModelDef().ragdollDeath)
					{
						if (!actorNpc.isRagdoll())
							actorNpc.setRagdoll(true);
						
						actorNpc.gravity = 0;
						actorNpc.moveY=0;
						
						actorNpc.getGameModel().getRootRigidbody().AddForce(2*(tTargetPos.position - actorNpc.myTransform.position).normalized);
						actorNpc.getGameModel().getRootRigidbody().AddTorque(Random.insideUnitSphere);
					}
					else
					{
						actorNpc.gravity = 0;
						actorNpc.moveY=0;
						actorNpc.myTransform.position = Vector3.Lerp(actorNpc.myTransform.position, tTargetPos.position, Time.deltaTime);
						
						actorNpc.myTransform.RotateAroundLocal(Vector3.right, Time.deltaTime * 20);
					}
				}
			}
			
			// Dead NPCs and deactivated ones, such as those that entered the trigger, are not
			// counted; the first phase ends on the frame the count reaches zero.
			if (activeNpcCount == 0)
				done = true;
			
			yield return null;
		}
		
		yield return null;
		
		done = false;
		while (!done)
		{
			GameActorPlayer.instance.moveY=0;
			GameActorPlayer.instance.myTransform.RotateAroundLocal(Vector3.right, Time.deltaTime * 20);
			// Lerping by Time.deltaTime*2 closes a fraction of the remaining gap each frame, for
			// example 4% at 0.02 s per frame, so the player slows as it nears the target.
			GameActorPlayer.instance.myTransform.position = Vector3.Lerp(GameActorPlayer.instance.myTransform.position, tTargetPos.position, Time.deltaTime*2);
			
			if (Vector3.Distance(GameActorPlayer.instance.myTransform.position, tTargetPos.position) < 1.5f)
				done = true;
			yield return null;
		}
		GameActorPlayer.instance.onKnockdown(5);
	
		isCompleted = true;
	}


}
