/*
 * Halts non-kinematic rigidbodies inside the trigger by zeroing linear and angular velocity on
 * entry and again on every physics step they stay.
 */
using UnityEngine;

public class PhysicsStop : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	
	}
	
	void OnTriggerEnter(Collider other)
	{
		if(other.rigidbody != null && !other.rigidbody.isKinematic)
		{
			other.rigidbody.angularVelocity = Vector3.zero;
			other.rigidbody.velocity = Vector3.zero;
		}
	}
	
	void OnTriggerStay(Collider other)
	{
		
		if(other.rigidbody != null && !other.rigidbody.isKinematic)
		{
			other.rigidbody.angularVelocity = Vector3.zero;
			other.rigidbody.velocity = Vector3.zero;
		}
	}
}
