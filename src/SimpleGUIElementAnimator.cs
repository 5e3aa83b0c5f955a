using UnityEngine;

/// <summary>
/// Key frames for a GUI element animation: after the delay the element moves (or fades) to each value in
/// turn, taking the matching time for each.
/// </summary>
public class SimpleGUIElementAnimator
{
	public float delay;
	public Vector2[] positions;
	public Color[] colors;
	public float[] times;

	public SimpleGUIElementAnimator(float delayTime, Vector2[] positions, float[] times)
	{
		delay = delayTime;
		this.positions = positions;
		this.times = times;
	}

	public SimpleGUIElementAnimator(float delayTime, Color[] colors, float[] times)
	{
		delay = delayTime;
		this.colors = colors;
		this.times = times;
	}

	public SimpleGUIElementAnimator(float delayTime, Vector2 position, float time) : this(delayTime, new Vector2[] { position }, new float[] { time })
	{
	}
}
