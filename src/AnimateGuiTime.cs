/*
 * Assigns clipToPlay as the clip of the attached animation component on start.
 */
using UnityEngine;

public class AnimateGuiTime : MonoBehaviour
{
	public AnimationClip clipToPlay;
	
	void Start()
	{
		animation.clip = clipToPlay;
	}
	
	void Update()
	{
	}
}
