/*
 * Moves this object each LateUpdate to a followed transform's position plus an offset, and can
 * drop it onto the world surface below and tilt it to match the slope. The target is found once,
 * on the first LateUpdate: a named object under "Player" if tFollowName is set, otherwise "Player"
 * itself. If neither is found, the lookup is not tried again and the object stays where it is.
 */
using UnityEngine;

public class FollowTransformPos : MonoBehaviour
{
	public Transform tFollow;
	public string tFollowName;
	public Vector3 offset;
	public bool clampToWorld;
	
	private Transform myTransform;
	private bool initialized;

	/// <summary>
	/// Only the LAYER_WORLD bit is set, so the ground ray hits the world layer alone.
	/// </summary>
	private int layerMaskWorld = (1<<MyGameMgr.LAYER_WORLD);
	
	public FollowTransformPos()
	{
		
	}
	
	private void init()
	{
		initialized= true;
		myTransform = transform;
		if (tFollow == null)
		{
			if (tFollowName != null && tFollowName != string.Empty)
			{
				GameObject objBase = GameObject.Find("Player");
				GameObject found = objBase != null ? GameUtil.FindFromBase(objBase, tFollowName) : null;
				if (found != null)
				{
					tFollow = found.transform;
				}
			}
			
			if (tFollow == null)
			{
				GameObject objPlayer = GameObject.Find("Player");
				if (objPlayer != null)
				{
					tFollow = objPlayer.transform;
				}
			}
		}
	}
	
	private void LateUpdate()
	{
		if (!initialized)
			init();
		
		if (tFollow == null)
			return;
		
		myTransform.position = tFollow.position + offset;
		
		RaycastHit hitInfo;
		if (clampToWorld)
		{			
			// The ray starts at the offset position and reaches 10 units down. On a hit, the
			// object sits at the hit point raised by offset.y; for example, offset.y 2 and ground
			// at y 0 give y 2.
			if (Physics.Raycast(new Ray(myTransform.position, -Vector3.up), out hitInfo, 10, layerMaskWorld))
			{
				myTransform.position = hitInfo.point;
				myTransform.position += new Vector3(0, offset.y);

				// Turns local up onto the surface normal, so the object lies flat on slopes.
				myTransform.rotation = Quaternion.FromToRotation(Vector3.up, hitInfo.normal);
			}
		}
	}

}
