/*
 * Touch-driven overhead map camera registered with SimpleGUI. Touch callbacks store per-finger
 * state and count continuing touches, and LateUpdate reads both once a frame. More than one
 * continuing touch is read as a pinch that moves along the view direction; otherwise the first
 * active finger's delta pans. Motion goes to tFollow, is clamped to camBounds, and tCam eases
 * after it. Single taps go to the world map's selection.
 */
using UnityEngine;

public class CameraOverhead  : SimpleGUIElement
{
	public float minRelY;
	public float maxRelY = 1.0f;
	
	public Transform tFollow;
	public Transform tCam;
	
	public SimpleGUIElement elemHandleTap;
	
	public float moveSpeed = 50.0f;
	public float dampFactor = 6.0f;
	
	/// <summary>
	/// Indexed by fingerId. Entries are created in init, which must run before any touch callback.
	/// </summary>
	protected SwipeTouchInfo[] swipeTouchInfo = new SwipeTouchInfo[InputHandler.MAX_TOUCHES];
	
	protected float screenYMin;
	protected float screenYMax;
	
	/// <summary>
	/// Counts processActiveContinued calls since the last LateUpdate; more than one means a
	/// multi-finger gesture.
	/// </summary>
	protected int touchCount;
	protected bool pauseSwipe;
	
	/// <summary>
	/// The dragging finger, or -1. isInBounds keeps accepting it anywhere on screen.
	/// </summary>
	protected int fingerId;
	protected Vector3 grabPosOffset;

	protected Vector3 moveOffset;
	
	protected int activeFinger1;
	protected int activeFinger2;
	
	protected Vector2 scratchDiff1;
	protected Vector2 scratchDiff2;
	
	protected float scratchDistance1;
	protected float scratchDistance2;
	
	/// <summary>
	/// tFollow is clamped to this box each frame, and its y limits also gate pinch movement.
	/// </summary>
	public Bounds camBounds = new Bounds(Vector3.zero, new Vector3(100, 10, 100));
	
	public CameraOverhead()
	{
	}
	
	override public void init()
	{
		// Pixel band for isInBounds: minRelY 0.2 and maxRelY 1 on a 1000-pixel screen accept y
		// from 200 to 1000.
		screenYMin = minRelY * Screen.height;
		screenYMax = maxRelY * Screen.height;
		
		SimpleGUI.instance.addElement(this, true);
		
		for(int i = 0; i < InputHandler.MAX_TOUCHES; i++)
		{
			swipeTouchInfo[i] = new SwipeTouchInfo();
		}
	}
	
	public void setPosition2(Vector3 pos)
	{
		tFollow.position = pos;
		tCam.position = tFollow.position;
	}
	
	public void resetSwipeTouches()
	{
		for(int i = 0; i < InputHandler.MAX_TOUCHES; i++)
		{
			swipeTouchInfo[i].isActivated = false;
		}
	}
	
	public void resetSwipeTouchPositions()
	{
		for(int i = 0; i < InputHandler.MAX_TOUCHES; i++)
		{
			swipeTouchInfo[i].posActivateStart = swipeTouchInfo[i].posCurrent;
		}
	}
	
	protected Vector3 getPosWorldTouch(Vector2 pos)
	{
		// Projects the touch at the near plane, then moves it to the camera's height, giving a
		// point on a level plane.
		Vector3 p = tCam.camera.ScreenToWorldPoint(new Vector3(pos.x, pos.y, tCam.camera.near));
		
		p.y = tCam.position.y;
		
		return p;
	}
	
	public override bool processActivated(Vector2 pos, int fingerId)
	{
		swipeTouchInfo[fingerId].posActivateStart = pos;
		swipeTouchInfo[fingerId].isActivated = true;
		
		this.fingerId = fingerId;
		
		// Keeps the grabbed spot under the finger while dragging.
		grabPosOffset = tCam.position - getPosWorldTouch(pos);
		
		return true;
	}
	
	public override bool processActiveContinued(Vector2 pos, Vector2 posDelta, int fingerId)
	{
		touchCount++;
		
		swipeTouchInfo[fingerId].posCurrent = pos;
		swipeTouchInfo[fingerId].posDelta = posDelta;
		
		// Pulls tCam straight toward the grab point. LateUpdate then also eases it toward tFollow.
		tCam.position = Vector3.Lerp(tCam.position, getPosWorldTouch(pos) + grabPosOffset, SimpleGUI.instance.timeDeltaReal * 10.0f);
		
		return true;
	}
	
	public override bool processDeactivated(Vector2 pos, int fingerId)
	{
		swipeTouchInfo[fingerId].posCurrent = pos;
		swipeTouchInfo[fingerId].isActivated = false;
		
		this.fingerId = -1;
		
		return true;
	}
	
	public override bool processReleased(Vector2 pos, int fingerId)
	{
		swipeTouchInfo[fingerId].posCurrent = pos;
		swipeTouchInfo[fingerId].isActivated = false;
		
		this.fingerId = -1;
		
		return true;
	}
	
	void LateUpdate()
	{
		if(!isEnabled)
		{
			return;
		}
		
		// The flag covers only this frame, since touchCount is cleared next.
		if(touchCount > 1)
		{
			pauseSwipe = true;
		}
		else
		{
			pauseSwipe = false;
		}
		
		touchCount = 0;
		
		if(pauseSwipe)
		{
			handleMultiTouch();
		}
		else
		{
			handleSingleTouch();
		}
		
		tFollow.position += moveOffset;
		
		// Clamps each axis on its own, moving an outside point to the nearest face of the box.
		if(!camBounds.Contains(tFollow.position))
		{
			tFollow.position = new Vector3(Mathf.Clamp(tFollow.position.x, camBounds.min.x, camBounds.max.x),
											Mathf.Clamp(tFollow.position.y, camBounds.min.y, camBounds.max.y),
											Mathf.Clamp(tFollow.position.z, camBounds.min.z, camBounds.max.z));
		}
		
		moveOffset = Vector3.zero;
		
		tCam.position = Vector3.Slerp(tCam.position, tFollow.position, SimpleGUI.instance.timeDeltaReal * dampFactor);
	}
	
	protected void handleSingleTouch()
	{	
		activeFinger1 = -1;

		for(int i = 0; i < InputHandler.MAX_TOUCHES; i++)
		{
			// The lowest-numbered activated finger wins.
			if(swipeTouchInfo[i].isActivated && activeFinger1 < 0)
			{
				activeFinger1 = i;
			}
		}
		
		moveOffset = Vector3.zero;
		
		float offset = 0.0f;
		
		if(activeFinger1 > -1)
		{
			float percentPosition = 1.0f;
			
			Vector2 posDiffCurrent = swipeTouchInfo[activeFinger1].posDelta;
			
			if(posDiffCurrent.x != 0)
			{
				offset = posDiffCurrent.x * moveSpeed * SimpleGUI.instance.timeDeltaReal * percentPosition;
				// Pans along the camera's right axis, opposite to the finger's x delta.
				moveOffset += tCam.right * -offset;
			}
			if(posDiffCurrent.y != 0)
			{
				offset = posDiffCurrent.y * moveSpeed * SimpleGUI.instance.timeDeltaReal * percentPosition;
				// Forward is flattened to the ground so a vertical swipe never changes height.
				Vector3 v = tCam.forward;
				v.y = 0.0f;
				v.Normalize();
				moveOffset += v * -offset;
			}
		}
	}
	
	protected void handleMultiTouch()
	{
		activeFinger1 = -1;
		activeFinger2 = -1;

		for(int i = 0; i < InputHandler.MAX_TOUCHES; i++)
		{
			if(swipeTouchInfo[i].isActivated)
			{
				if(activeFinger1 < 0)
				{
					activeFinger1 = i;
				}
				else if(activeFinger2 < 0)
				{
					activeFinger2 = i;
				}
			}
		}
		
		// Needs two activated fingers. Their travel since touch start is converted to screen
		// fractions.
		if(activeFinger1 > -1 && activeFinger2 > -1)
		{
			scratchDiff1 = swipeTouchInfo[activeFinger1].posCurrent - swipeTouchInfo[activeFinger1].posActivateStart;
			scratchDiff2 = swipeTouchInfo[activeFinger2].posCurrent - swipeTouchInfo[activeFinger2].posActivateStart;
			
			scratchDiff1 = GameUtil.getPosDeltaScreenPercent(scratchDiff1);
			scratchDiff2 = GameUtil.getPosDeltaScreenPercent(scratchDiff2);
			
			//Both moving same direction.
			if(Vector2.Dot(scratchDiff1, scratchDiff2) > 0.5f)
			{
			}
			else if(Vector2.Dot(scratchDiff1, scratchDiff2) < -0.5f)
			{
				scratchDistance1 = Vector2.Distance(swipeTouchInfo[activeFinger1].posActivateStart, swipeTouchInfo[activeFinger2].posActivateStart);
				scratchDistance2 = Vector2.Distance(swipeTouchInfo[activeFinger1].posCurrent, swipeTouchInfo[activeFinger2].posCurrent);
				
				// Fingers that have moved closer move the camera back along its view while it is
				// below the top bound; spreading moves it forward while it is above the bottom
				// bound. The step grows with both fingers' travel.
				if(scratchDistance1 > scratchDistance2)
				{
					if(tFollow.position.y < camBounds.max.y)
					{
						moveOffset += tCam.forward * 10.0f * (scratchDiff1.magnitude + scratchDiff2.magnitude) * -moveSpeed * SimpleGUI.instance.timeDeltaReal;
						// Deactivates every finger, so each pinch step needs fresh activations.
						resetSwipeTouches();
					}
				}
				else
				{
					if(tFollow.position.y > camBounds.min.y)
					{
						moveOffset += tCam.forward * 10.0f * (scratchDiff1.magnitude + scratchDiff2.magnitude) * moveSpeed * SimpleGUI.instance.timeDeltaReal;
						resetSwipeTouches();
					}
				}
			}
		}
	}
	
	public override bool processSingleTap(Vector2 pos, int fingerId)
	{
		GuiMapWorld3D.instance.onSelect(pos, fingerId);
		
		return true;
	}
	
	public override bool isInBounds(Vector2 pos, int fingerId)
	{
		if(this.fingerId == fingerId)
		{
			return true;
		}
		
		if(pos.y < screenYMin)
		{
			return false;
		}
		if(pos.y > screenYMax)
		{
			return false;
		}
		
		return true;
	}
}
