/*
 * Builds the rectangle's four local corners from size, the anchor offset and the bar scale, then
 * maps the lower-left and upper-right corners to the screen rectangle r. setSize rebuilds the
 * corners and the screen rectangle; the two scale setters rebuild only the corners.
 */
using UnityEngine;

/// <summary>
/// A rectangle of the element's size around its anchor. Its corners (myVertices: lower left, upper left, upper
/// right, lower right) can be scaled for bars, from the left edge or about the centre.
/// </summary>
[AddComponentMenu("SimpleGUI/SimpleQuad")]
public class SimpleQuad : SimpleGUIMesh
{
	protected Vector3[] myVertices;
	protected MeshRenderer meshRenderer;
	protected Vector3 screenLL;
	protected Vector3 screenUR;
	protected Vector2 meshScale = Vector2.one;
	protected bool scaleLeftToRight;

	public override void init()
	{
		if (initialized)
			return;
		createQuad();
		base.init();
	}

	protected void createQuad()
	{
		meshRenderer = GetComponent<MeshRenderer>();
		if (meshRenderer == null)
			meshRenderer = gameObject.AddComponent<MeshRenderer>();
		if (mat != null)
			meshRenderer.sharedMaterial = mat;
		meshRenderer.enabled = isEnabled;
		updateMesh();
	}

	public void setSize(Vector2 s)
	{
		size = s;
		updateMesh();
		calcScreenRect();
	}

	public override void updateMesh()
	{
		Vector2 o = getAnchorOffset(size);
		Vector2 s = new Vector2(size.x * meshScale.x, size.y * meshScale.y);
		// Centred scaling: with size (4,2) and meshScale (0.5,1), s is (2,2) and o moves right by
		// (4-2)/2 = 1, so the bar shrinks toward its middle. Left-to-right scaling leaves o at the
		// left edge.
		if (!scaleLeftToRight)
			o += (size - s) * 0.5f;
		myVertices = new Vector3[] { new Vector3(o.x, o.y, 0), new Vector3(o.x, o.y + s.y, 0), new Vector3(o.x + s.x, o.y + s.y, 0), new Vector3(o.x + s.x, o.y, 0) };
	}

	public void meshScaleParametric(Vector2 scale)
	{
		meshScale = scale;
		scaleLeftToRight = false;
		updateMesh();
	}

	public void meshScaleParametricLeftToRight(Vector2 scale)
	{
		meshScale = scale;
		scaleLeftToRight = true;
		updateMesh();
	}

	public override void calcScreenRect()
	{
		// Until the corners are built, the base element's rectangle is used.
		if (myVertices == null)
		{
			base.calcScreenRect();
			return;
		}
		screenLL = myCam.WorldToScreenPoint(myTransform.TransformPoint(myVertices[0]));
		screenUR = myCam.WorldToScreenPoint(myTransform.TransformPoint(myVertices[2]));
		r.Set(screenLL.x, screenLL.y, screenUR.x - screenLL.x, screenUR.y - screenLL.y);
	}
}
