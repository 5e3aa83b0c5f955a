/*
 * Produces heavy footsteps for an actor supplied through init: a sound, a camera shake at the
 * foot, and an optional pooled particle. A step becomes ready only after at least minInterval
 * seconds and minMoveDist units since the last one, and then fires when a short downward ray finds
 * the world within distance. Nothing happens until init has been called.
 */
using UnityEngine;

public class FootstepBig : MonoBehaviour
{	
	public GameObject prefabParticle;
	
	protected float timeLastStep;
	protected bool playFootsteps;
	protected RaycastHit hitInfo;
	protected Vector3 lastSoundPos;
	protected bool readyToStep;
	protected Transform myTransform;
	protected GameActor actor;


	public float moveSpeedScaleThreshold = 0.05f;
	public float minMoveDist = 4;
	public float minInterval = 1;
	public Vector2 camShake = new Vector2(0.1f, 0.3f);
	public float distance = 0.5f;
	public bool requireMoving = true;
	
	// Use this for initialization
	void Awake ()
	{
		myTransform = transform;
	}
	
	public void init(GameActor actor)
	{
		this.actor = actor;
	}

	
	// Update is called once per frame
	void Update ()
	{
		if (actor == null)
			return;
 
		playFootsteps = false;
		
		// With requireMoving off, the move-state, speed and grounded checks are skipped and only
		// the timing, distance and ray gates apply.
		if (!requireMoving)
		{
			playFootsteps = true;
		}
		else if (actor.moveStateBase == Actor.MoveState.MOVE_FORWARD
				&& actor.moveSpeedScale >= moveSpeedScaleThreshold 
				&& actor.getCharacterController().isGrounded)
		{
			playFootsteps = true;
		}
		
		if (!playFootsteps)
			return;
		
		// Both gates must pass. With the defaults, a step 0.8 s after the last one, or only 3
		// units away from it, is not ready. lastSoundPos starts at the origin, so the first step
		// needs the foot more than minMoveDist from there.
		if (!readyToStep && (Time.time-timeLastStep) > minInterval && Vector3.Distance(lastSoundPos, myTransform.position) > minMoveDist)
		{
			readyToStep = true;
		}
		
		if (!readyToStep)
			return;
		
		// A ready step stays ready until the foot is within distance of the world below, so it
		// lands on the first frame with ground contact.
		if (Physics.Raycast(myTransform.position, -Vector3.up, distance, MyGameMgr.layerMaskWorld))
		{
			audio.Play();
			
			CameraMgr.instance.shakeCamera(myTransform.position, camShake.x, camShake.y);
			
			if (prefabParticle != null)
			{
				GameObject objParticle;
				objParticle = ObjectPoolMgr.instance.retrieveAutoObject(prefabParticle);
				objParticle.transform.position = myTransform.position;
				ObjectPoolMgr.instance.returnObject(objParticle, 2, 1);
			}
			
			lastSoundPos = myTransform.position;
			readyToStep = false;
			timeLastStep = Time.time;
		}
		
	}
	
	void OnDrawGizmosSelected()
	{
        Gizmos.color = Color.yellow;
        Gizmos.DrawLine(transform.position, transform.position-distance*Vector3.up);
	}
	
	

}
