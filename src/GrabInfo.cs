using UnityEngine;

public class GrabInfo
{
	public GameObject objGrabbed		= null;
	public Vector2 lastFingerPos;
	public int fingerId;
	public float timeGrabStart;

	public float grabDistance	= 0.0f;

	// Note, use instead of setting objGrabbed directly
	public void grab(GameObject obj)
	{
		// Must run before gravity is switched off so physics properties exist on the rigidbody.
		MyGameMgr.ensureWorldPhysics(obj); // re-assert dynamic properties are set
		// so doesn't fall when touched
		obj.rigidbody.useGravity = false;
		objGrabbed = obj;
	}

	public void clear()
	{
		objGrabbed		= null;
		fingerId		= -1;
		// -1 marks no grab in progress for both id and start time.
		timeGrabStart	= -1.0f;
	}
}
