/*
 * Makes grounded non-player actors that enter the trigger jump along this object's forward
 * direction when they face it closely enough.
 */
using UnityEngine;

public class NodeJump : MonoBehaviour
{
	public float minMoveDot;
	
	// Use this for initialization
	void Start ()
	{
	
	}
	void OnTriggerEnter(Collider other)
	{
		print ("node jump enter: " + other.gameObject.name);
		
		checkJump(other);
	}
	
	protected void checkJump(Collider other)
	{
		GameActor actor = other.gameObject.GetComponent<GameActor>();
		
		if(actor == null)
		{
			return;
		}
		
		if(actor.isPlayer())
		{
			return;
		}
		
		if(actor.getCharacterController().isGrounded){
			
			print("node jump ground: " + other.gameObject.name);
			
			Debug.DrawRay(actor.myTransform.position, actor.myTransform.forward);
			
			// Both vectors are unit length, so the dot is the cosine of the angle between them; a
			// minMoveDot of 0.5 allows up to 60 degrees.
			if(Vector3.Dot(actor.myTransform.forward, transform.forward) >= minMoveDot)
			{
				
				print("node jump starting jump: " + other.gameObject.name);
				actor.startJump(transform.forward);
			}
			else
			{
				print ("node jump dot failed: " + other.gameObject.name + " : " + Vector3.Dot(actor.moveDir,transform.forward));
			}
		}
	}
	
	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.white;
	
		Gizmos.DrawRay(transform.position, 2*transform.forward);
	}
}
