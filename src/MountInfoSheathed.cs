/*
 * Applies a sheathed placement (local offset, Euler angles and optional uniform scale) to an
 * object whenever the object or one of its children carries this component.
 */
using UnityEngine;

public class MountInfoSheathed : MonoBehaviour
{	
	public Vector3 mountOffset;
	public Vector3 mountAngles;
	public float scale=1;

	public MountInfoSheathed()
	{
	}
	
	public void configure(GameObject obj)
	{
		configure(obj, false);
	}

	public void configure(GameObject obj, bool doScale)
	{
		obj.transform.localPosition = mountOffset;
		obj.transform.localRotation = Quaternion.Euler(mountAngles);
		if (doScale)
			obj.transform.localScale = new Vector3(scale, scale, scale);
	}

	
	public static void configureIfExists(GameObject obj)
	{
		configureIfExists(obj, false);
	}
	
	public static void configureIfExists(GameObject obj, bool doScale)
	{
		// The lookup covers the object and its children, but the values are always applied to obj
		// itself, not to the child that holds them.
		MountInfoSheathed mountInfo  = obj.GetComponentInChildren<MountInfoSheathed>();
		if (mountInfo!=null)
			mountInfo.configure(obj, doScale);
	}
}
