/*
 * Holds mount placement data (local offset, Euler angles, uniform scale, and a separate
 * first-person set) and applies it to a GameObject's local transform. The static helpers look up
 * MountInfo on the object itself and do nothing when it has none. Two further helpers work on the
 * object's rigidbody to keep its rotation upright or near the mount angles: one snaps the rotation
 * when it strays too far, the other applies a righting torque.
 */
using UnityEngine;

public class MountInfo : MonoBehaviour
{	
	public Vector3 mountOffset;
	public Vector3 mountAngles;
	public bool enableFirstPerson;
	public Vector3 mountOffsetFirst;
	public Vector3 mountAnglesFirst;
	public float scale=1;
	public float scaleFirstPerson=1;

	public MountInfo()
	{
	}
	
	public void configure(GameObject obj)
	{
		// Sets position and rotation only; scale is left unchanged.
		configure(obj, false);
	}

	public void configure(GameObject obj, bool doScale)
	{
		obj.transform.localPosition = mountOffset;
		obj.transform.localRotation = Quaternion.Euler(mountAngles);
		if (doScale)
			obj.transform.localScale = new Vector3(scale, scale, scale);
	}
	
	
	public void configureRotation(GameObject obj)
	{
		obj.transform.localRotation = Quaternion.Euler(mountAngles);
	}
	
	public void configureScale(GameObject obj)
	{
		obj.transform.localScale = new Vector3(scale, scale, scale);
	}
	
	public static void configureWorldIfExists(GameObject obj)
	{
		MountInfo mountInfo  = obj.GetComponent<MountInfo>();
		if (mountInfo != null)
		{
			// Applies only the rotation, keeping the object's position and scale.
			mountInfo.configureRotation(obj);
		}
	}
	
	public static void configureIfExists(GameObject obj)
	{
		configureIfExists(obj, false);
	}
	
	public static void configureIfExists(GameObject obj, bool doScale)
	{
		MountInfo mountInfo  = obj.GetComponent<MountInfo>();
		if (mountInfo != null)
		{
			mountInfo.configure(obj, doScale);
		}
	}
	
	public static void configureFirstPersonIfExists(GameObject obj)
	{
		MountInfo mountInfo  = obj.GetComponent<MountInfo>();
		if (mountInfo != null && mountInfo.enableFirstPerson)
		{
			obj.transform.localPosition = mountInfo.mountOffsetFirst;
			obj.transform.localRotation = Quaternion.Euler(mountInfo.mountAnglesFirst);
			// First-person scale multiplies the current scale instead of replacing it, so calling
			// this twice applies the factor twice.
			obj.transform.localScale *= mountInfo.scaleFirstPerson;
		}
		
		
	}

	public static void stabilizeRotationForceUpdate(GameObject obj)
	{
		MountInfo mountInfo  = obj.GetComponent<MountInfo>();
		if (mountInfo != null)
		{
			// Euler angles come back in the range 0 to 360. Any positive x is shifted negative,
			// for example 350 becomes -10, so small tilts either way stay near zero.
			Vector3 initialAngles = obj.transform.rotation.eulerAngles;
			if (initialAngles.x > 0)
				initialAngles.x -= 360;
			if (initialAngles.z > 360)
				initialAngles.z -= 360;
		
			Vector3 curAngles = initialAngles;
			// An axis takes the mount angle only where mountOffset on that axis is nonzero. The
			// other axes keep their current angle and add nothing to the difference.
			if (mountInfo.mountOffset.x != 0)
				curAngles.x = mountInfo.mountAngles.x;
			if (mountInfo.mountOffset.y != 0)
				curAngles.y = mountInfo.mountAngles.y;
			if (mountInfo.mountOffset.z != 0)
				curAngles.z = mountInfo.mountAngles.z;
			
			Vector3 diff = curAngles - initialAngles;
			if (diff.x >= 360)
				diff.x -= 360;
			if (diff.z >= 360)
				diff.z -= 360;
			// The snap happens only when the combined difference exceeds 30 degrees; it then sets
			// the rotation outright and stops any spin. For example, a current x of 350 (so -10)
			// against a mount x of 30 gives a difference of 40, which snaps.
			if (diff.magnitude > 30)
			{
				print("Diff: " + diff);
				obj.transform.rotation = Quaternion.Euler(curAngles);
				obj.rigidbody.angularVelocity = Vector3.zero;
			}
		}
	}

	public static void stabilizeRotationForceFixedUpdate(GameObject obj)
	{
		MountInfo mountInfo  = obj.GetComponent<MountInfo>();
		if (mountInfo != null)
		{
			float snapStrength = 1;
			float snapSpring = 3;
			// Up is rotated ahead by the current spin (angular speed in degrees times
			// snapStrength/snapSpring). Crossing it with world up gives a torque axis that turns
			// that predicted up back toward world up, scaled by snapSpring squared (9).
			Vector3 inAxis = Quaternion.AngleAxis(obj.rigidbody.angularVelocity.magnitude * Mathf.Rad2Deg * snapStrength / snapSpring, obj.rigidbody.angularVelocity) * obj.transform.up;
			Vector3 outAxis = Vector3.Cross(inAxis, Vector3.up);
			obj.rigidbody.AddTorque(outAxis * snapSpring*snapSpring);
		}
	}

}
