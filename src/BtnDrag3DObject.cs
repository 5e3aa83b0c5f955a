using UnityEngine;

/// <summary>
/// Drags a 3-D object lying on the x/z plane (the world map) with the finger: while shown it takes drags
/// anywhere on the screen, moves its destination by dragSpeed world units per pixel, and the object follows
/// the destination smoothly.
/// </summary>
[AddComponentMenu("SimpleGUI/BtnDrag3DObject")]
public class BtnDrag3DObject : SimpleGUIElement
{
	public GameObject objDrag;
	public float dragSpeed = 0.01f;
	public float followSpeed = 5f;

	protected Vector3 destPos;

	public override void init()
	{
		if (initialized)
			return;
		base.init();
		if (objDrag != null)
			destPos = objDrag.transform.position;
		SimpleGUI.instance.addElement(this, true);
	}

	public void setDestPos(Vector3 pos)
	{
		destPos = pos;
	}

	public override bool isInBounds(Vector2 pos, int fingerId)
	{
		return true;
	}

	public override bool processActivated(Vector2 pos, int fingerId)
	{
		return true;
	}

	public override bool processActiveContinued(Vector2 pos, Vector2 posDelta, int fingerId)
	{
		destPos += new Vector3(posDelta.x, 0f, posDelta.y) * dragSpeed;
		return true;
	}

	void Update()
	{
		if (objDrag != null && isEnabled)
			objDrag.transform.position = Vector3.Lerp(objDrag.transform.position, destPos, Mathf.Min(1f, followSpeed * SimpleGUI.instance.timeDeltaReal));
	}
}
