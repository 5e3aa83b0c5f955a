/*
 * Inspector component that produces one cut scene event; the base returns null, which the
 * collectors skip.
 */
using UnityEngine;

[AddComponentMenu("CutScenes/CutSceneEventSimple")]
public class CutSceneEventSimple : MonoBehaviour
{
	public CutSceneEventSimple()
	{
	}

	public virtual CutSceneEvent createEvent()
	{
		return null;
	}
}
