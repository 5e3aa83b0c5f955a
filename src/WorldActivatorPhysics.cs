/*
 * When a collider on a listed layer enters, switches the kinematic target to physics, wakes it and
 * plays this object's audio; once non-kinematic, it ignores further entries.
 */
using UnityEngine;

public class WorldActivatorPhysics : MonoBehaviour
{
	public GameObject objTarget;
	public int[] triggerLayers = new int[]{MyGameMgr.LAYER_PLAYER};
	
	void OnTriggerEnter(Collider other)
	{
		if(!objTarget.rigidbody.isKinematic)
		{
			return;
		}
		
		for (int i=0; i<triggerLayers.Length; i++) {
			if(other.gameObject.layer == triggerLayers[i])
			{
				objTarget.rigidbody.isKinematic = false;
				objTarget.rigidbody.WakeUp();
				
				if(audio != null)
				{
					audio.Play();
				}
				
				break;
			}
		}
	}
}
