using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pushes a rigidbody along a chain of track points, tracking which segment it is on.
/// </summary>
public class PhysicsTrack : MonoBehaviour
{
	public Transform[] track;
	public float activateForce = 10f;
	
	protected List<Transform> listTrack = new List<Transform>();
	protected int currentIndex;
	
	protected Transform myTransform;
	
	protected bool follow;
	
	void Awake()
	{
		myTransform = transform;
		
		for (int i=0; i<track.Length; i++) {
			listTrack.Add(track[i]);
			
		}
	}
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	void onActivate()
	{
		print ("Activate " + gameObject.name);
		// A track needs at least two points to form a segment.
		if(track.Length < 2)
		{
			follow = false;
			return;
		}
		
		currentIndex = calcCurrentTrackStart();
		
		if(currentIndex == track.Length-1)
		{
			//	at end of the track
			follow = false;
			return;
		}
		
		Vector3 forward = track[currentIndex+1].position - track[currentIndex].position;
		// One impulse along the current segment starts the motion.
		rigidbody.AddForce(forward.normalized*activateForce, ForceMode.Impulse);
		
		follow = true;
	}
	
	//	get track index this object is currently following/is closest to 
	protected int calcCurrentTrackStart()
	{
		
		// Returns the first segment whose start point is nearer to the object than the segment is
		// long, or the last index when none qualifies.
		for (int i=0; i<track.Length-1; i++) {
			
			float distFromStart = Vector3.Distance(track[i].position, myTransform.position);
			float distTrackLength = Vector3.Distance(track[i].position, track[i+1].position);
			if(distFromStart < distTrackLength)
			{
				return i;
			}
		}
		
		return track.Length-1;
	}
	
	
	void FixedUpdate()
	{
		
		if(!follow)
		{
			return;
		}
		
		currentIndex = calcCurrentTrackStart();
		
		if(currentIndex == track.Length-1)
		{
			//	at end of the track
			follow = false;
			return;
		}
		
		Vector3 forward = track[currentIndex+1].position - track[currentIndex].position;
		// Flattened so the pull is horizontal only.
		forward.y = 0;
		forward.Normalize();
		
		
		Vector3 forwardVel = rigidbody.velocity.magnitude * forward;
		
		Vector3 currentVel = rigidbody.velocity;
		currentVel.y = 0;
		currentVel.Normalize();
		
		//	currently assuming the object is started with the appropriate forward force and gravity alone will pull it along the track
		
		rigidbody.AddForce(forward*Time.fixedDeltaTime);
	}
	
	
}
