using UnityEngine;

/// <summary>
/// Shows a 3-D object (an item model) inside the GUI: the object is put on this element and its renderer
/// bounds give the element's size.
/// </summary>
[AddComponentMenu("SimpleGUI/SimpleObject")]
public class SimpleObject : SimpleGUIElement
{
	public GameObject myObject;
	public bool isHighlighted;

	protected Renderer myRenderer;

	/// <summary>
	/// Puts the object on this element (null clears it); returning the old one to its pool is the caller's task.
	/// </summary>
	public void setObject(GameObject obj)
	{
		myObject = obj;
		myRenderer = null;
		if (obj == null)
			return;
		obj.transform.parent = myTransform;
		obj.transform.localPosition = Vector3.zero;
		myRenderer = obj.GetComponentInChildren<Renderer>();
		if (myRenderer != null)
			myRenderer.enabled = isEnabled;
		updatePosition();
	}

	public void setHightlight(bool highlight)
	{
		isHighlighted = highlight;
	}

	public override Vector3 getWorldSize()
	{
		if (myRenderer == null)
			return Vector3.zero;
		return myRenderer.bounds.size;
	}

	public override void onShow()
	{
		if (myRenderer != null)
			myRenderer.enabled = true;
		base.onShow();
	}

	public override void onHide()
	{
		if (myRenderer != null)
			myRenderer.enabled = false;
	}
}
