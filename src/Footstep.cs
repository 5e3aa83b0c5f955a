/*
 * Plays the attached audio while the actor walks or strafes on the ground at or above the speed
 * threshold, and stops it otherwise.
 */
using UnityEngine;

public class Footstep : MonoBehaviour
{	
	protected float timeLastStep;
	private bool playFootsteps;

	public float moveSpeedScaleThreshold = 0.05f;
	
	
	// Use this for initialization
	void Start ()
	{
	}
	
	public void onMovement(Actor.MoveState moveState, float moveSpeedScale, bool grounded, bool sneaking, bool swimming)
	{
		playFootsteps = false;
		
		if (moveState == Actor.MoveState.MOVE_FORWARD
			|| moveState == Actor.MoveState.MOVE_BACK
			|| moveState == Actor.MoveState.STRAFE_LEFT
			|| moveState == Actor.MoveState.STRAFE_RIGHT)
		{
			if (moveSpeedScale >= moveSpeedScaleThreshold && grounded)
			{
				playFootsteps = true;
			}
		}
		
		// Sneaking or swimming silences footsteps whatever the movement is.
		if (sneaking || swimming)
			playFootsteps = false;
		
		if (playFootsteps)
		{
			// Play and Stop are called only when the state changes, so the clip is not restarted
			// on every call.
			if (!audio.isPlaying)
			{
				audio.Play();
			}
		}
		else
		{
			if (audio.isPlaying)
			{
				audio.Stop();
			}
		}
	}
}
