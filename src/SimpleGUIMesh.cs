using UnityEngine;

/// <summary>
/// A GUI element drawn with a material: holds its world size, colour and texture coordinates (uvLL/uv2LL are
/// the two frames an effect can switch between, uvSize their size).
/// </summary>
[AddComponentMenu("SimpleGUI/SimpleGUIMesh")]
public class SimpleGUIMesh : SimpleGUIElement
{
	public Material mat;
	/** Size in world units of the GUI camera. */
	public Vector2 size = Vector2.one;
	public Color color = Color.white;
	public Vector2 uvLL;
	public Vector2 uv2LL;
	public Vector2 uvSize = Vector2.one;

	public void setColor(Color c)
	{
		color = c;
	}

	/** Sets the texture coordinates in use (nothing is drawn, so nothing keeps them). */
	public void updateUVs(Vector2 ll, Vector2 ur)
	{
	}

	/** Rebuilds what is drawn from size, colour and UVs (nothing is drawn here). */
	public virtual void updateMesh()
	{
	}

	public void animateColors(SimpleGUIElementAnimator anim)
	{
		Color from = color;
		StartCoroutine(runAnimation(anim.delay, anim.times, i => from = color, (i, t) => { setColor(Color.Lerp(from, anim.colors[i], t)); updateMesh(); }));
	}

	public bool hasText()
	{
		return textLabel != null;
	}

	public override Vector3 getWorldSize()
	{
		Vector3 s = myTransform.lossyScale;
		return new Vector3(size.x * s.x, size.y * s.y, 0);
	}
}
