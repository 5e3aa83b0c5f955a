using UnityEngine;

/// <summary>
/// Shakes its object for numPulses pulses of pulseDuration seconds each, pulsePower units at the
/// start and fading out, then puts the object back and removes itself.
/// </summary>
public class TransformShaker : MonoBehaviour
{
	public int numPulses = 3;
	public float pulseDuration = 0.1f;
	public float pulsePower = 0.1f;

	protected Vector3 basePos;
	protected float timeStart;

	void Awake()
	{
		basePos = transform.localPosition;
	}

	void Start()
	{
		timeStart = Time.time;
	}

	void Update()
	{
		float t = (Time.time - timeStart) / pulseDuration;
		if (t >= numPulses)
		{
			Destroy(this);
			return;
		}
		// each pulse swings out and back once
		transform.localPosition = basePos + Random.insideUnitSphere.normalized * pulsePower * Mathf.Sin((t - (int)t) * Mathf.PI) * (1.0f - t / numPulses);
	}

	void OnDestroy()
	{
		transform.localPosition = basePos;
	}
}
