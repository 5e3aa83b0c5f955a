using UnityEngine;
using System.Globalization;

/// <summary>
/// Moves a bone of a talking model (e.g. the jaw) along with a voice clip: the clip's animation
/// data is a text resource of loudness values (0..1, samplesPerSecond of them a second), each
/// turning the bone by that part of openRotation.
/// </summary>
public class AudioAnimator : MonoBehaviour
{
	public string resourcePath = "AudioAnimation/";
	public float samplesPerSecond = 30.0f;
	public Vector3 openRotation = new Vector3(15.0f, 0, 0);

	protected float[] samples;
	protected float timeStart;
	protected bool isAnimating;
	protected Quaternion restRotation;

	void Awake()
	{
		restRotation = transform.localRotation;
	}

	public bool loadAnimationData(string clipName)
	{
		TextAsset data = Resources.Load(resourcePath + clipName) as TextAsset;
		if (data == null)
			return false;
		string[] values = data.text.Split(new char[] { ' ', ',', '\t', '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
		samples = new float[values.Length];
		for (int i = 0; i < values.Length; i++)
			samples[i] = float.Parse(values[i], CultureInfo.InvariantCulture);
		return true;
	}

	public void startDialogAnimation()
	{
		timeStart = Time.time;
		isAnimating = true;
	}

	public void stopDialogAnimation()
	{
		isAnimating = false;
		transform.localRotation = restRotation;
	}

	void Update()
	{
		if (!isAnimating)
			return;
		int i = (int)((Time.time - timeStart) * samplesPerSecond);
		if (i >= samples.Length)
		{
			stopDialogAnimation();
			return;
		}
		transform.localRotation = restRotation * Quaternion.Euler(openRotation * samples[i]);
	}
}
