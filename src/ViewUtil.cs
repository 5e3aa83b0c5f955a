using UnityEngine;
using System.Collections.Generic;

/*
 * Util
 * General movement utility functions.
 */

public class ViewUtil : MonoBehaviour
{
	/// <summary>
	/// Last instance to wake wins; no other instance is tracked.
	/// </summary>
	public static ViewUtil instance;
	public Transform tFollow;
	protected Transform myTransform;
	protected Transform tCam;

	public float minHeight = 50f;
	public float maxHeight = 100f;
	public float moveSpeed = 5f;
	public float dampFactor = 6.0f; // used with Slerp for smoothing when updating the pos of tCam
	
	protected Vector3 movePos;
	protected float tmp;
	
	protected List<Vector3> listPos = new List<Vector3>();
	protected List<Vector3> listDelta = new List<Vector3>();
	
	void Awake()
	{
		instance = this;
		
		myTransform = transform;
		// The camera transform is this component's own transform, so tCam and myTransform are the
		// same object.
		tCam = myTransform;
	}
	
	/// <summary>
	/// Called once per touch per frame; touches accumulate until LateUpdate clears them, so the
	/// count tells one-finger pan from two-finger gesture.
	/// </summary>
	public void navigateActiveContinued(Vector2 pos, Vector2 posDelta, int fingerId)
	{
		// add to the position and delta lists
		listPos.Add(pos);
		listDelta.Add(posDelta);
		
		// reset tmp
		tmp = 0f;
		
		float heightFactor = 1.0f;
		
		// if we have just 1 detected touch
		if(listDelta.Count < 2)
		{
			movePos = Vector3.zero;
			
			// left, right movement (along left, right vector of the camera)
			if(Mathf.Abs(posDelta.x) > 0)
			{
				// Screen delta scaled by speed and frame time; negated below so dragging moves the
				// view opposite the finger.
				tmp = posDelta.x * moveSpeed * Time.deltaTime * heightFactor;
				movePos += tCam.right*(-tmp);
			}
			
			// forward, backward movement (along the forward vector of the camera, discounting the y component)
			if(Mathf.Abs(posDelta.y) > 0)
			{
				tmp = posDelta.y * moveSpeed * Time.deltaTime * heightFactor;
				
				// discount the y, normalize to get correct
				// forward vector for the floor plane
				Vector3 moveDir = tCam.forward;
				// Flattening and renormalising keeps forward panning on the ground plane at any
				// camera pitch.
				moveDir.y = 0;
				moveDir.Normalize();
				
				movePos += moveDir*(-tmp);
			}
		}
		// two touches gesture
		else if(listDelta.Count == 2)
		{
			// rotate
			float delta = 0f;
			// Midpoint of the two touches; each finger's delta is signed by which side of it the
			// finger lies, so spreading apart sums positive and pinching negative.
			Vector2 posCenter = (listPos[0] + listPos[1]);
			posCenter *= 0.5f;
			
			for (int i=0; i<2; i++)
			{
				if(listPos[i].x > posCenter.x)
				{
					delta += listDelta[i].x;
				}
				else
				{
					delta += -listDelta[i].x;
				}
				
				if(listPos[i].y > posCenter.y)
				{
					delta += listDelta[i].y; 
				}
				else
				{
					delta += -listDelta[i].y;	
				}
			}
			
			// Two touches move along the camera forward axis, forward when spreading, back when
			// pinching.
			movePos = myTransform.forward*delta*Time.deltaTime*moveSpeed;
		}
		else
		{
			// do nothing
		}
	}
	
	// For movement done every frame, use LateUpdate
	void LateUpdate()
	{
		// Touch lists are cleared here so the next frame's callbacks start a fresh count.
		listPos.Clear();
		listDelta.Clear();
		
		tFollow.position += movePos;
		
		// clamp to height
		if(tFollow.position.y < minHeight)
		{
			// Keeps the follow target between minHeight and maxHeight after applying the move.
			tFollow.position = new Vector3(tFollow.position.x, minHeight, tFollow.position.z);
		}
		else if(tFollow.position.y > maxHeight)
		{
			tFollow.position = new Vector3(tFollow.position.x, maxHeight, tFollow.position.z);
		}
		
		// Move is consumed once; without touches the next frame adds nothing.
		movePos = Vector3.zero;
		
		// Slerp factor deltaTime*dampFactor, e.g. 0.016*6 = about 0.1 of the remaining gap per
		// frame.
		tCam.position = Vector3.Slerp(tCam.position, tFollow.position, Time.deltaTime*dampFactor);
	}
}
