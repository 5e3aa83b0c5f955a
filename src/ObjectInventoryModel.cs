/*
 * A GUI object backed by a renderer: it shows and hides by enabling or disabling the renderer, and
 * reports its center offset according to its anchor point.
 */
using UnityEngine;

public class ObjectInventoryModel : SimpleObject
{
	public override void onShow()
	{
		if (myRenderer != null)
		{
			myRenderer.enabled = true;
			calcScreenRect();
		}
	}
	
	public override void onHide()
	{
		if (myRenderer != null)
		{
			myRenderer.enabled = false;
		}		
	}
	
	public override Vector3 getWorldOffsetCenter()
	{
		if (myRenderer == null)
		{
			return Vector3.zero;
		}
		if (anchorPoint == AnchorPoint.LOWER_LEFT)
		{
			// For a lower-left anchor, x is the distance from the pivot to the bounds' left edge,
			// y is half the world height negated and z is zero; any other anchor returns zero.
			Vector3 centeredVec = getWorldSize();
			centeredVec.x = myTransform.position.x - myRenderer.bounds.min.x;  //just ignore size
			centeredVec.z = 0.0f;
			centeredVec.y *= 0.5f;
			centeredVec.y *= -1;
			return centeredVec;
		}
		else if (anchorPoint == AnchorPoint.CENTER)
		{
			return Vector3.zero;
		}
		else //default to center
		{
			return Vector3.zero;
		}
	}
}
