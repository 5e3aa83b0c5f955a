/*
 * A GUI quad that shows one of several child elements at a time and switches between them by
 * vertical drag. It fires its handlers on each switch, or on release after a tap. init collects
 * handlers from objHandler and from its own object, registers the wheel with SimpleGUI and shows
 * the element at elemInt, which holds the current index throughout. Activation records the touch
 * point; once the drag moves further than minDist vertically, the wheel scrolls once and waits for
 * the next activation.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("SimpleGUI/SelectWheel")]
public class SelectWheel : SimpleQuad 
{
	private List<SimpleGUIElement> wheelList = new List<SimpleGUIElement>();
	private List<SimpleEventHandler> btnHandlers = new List<SimpleEventHandler>();
	
	public SimpleGUIElement [] wheelElements;
	public GameObject objHandler;
	
	//position of activation
	private Vector2 posActivated;
	
	//if can scroll
	private bool scrollReady;
	/// <summary>
	/// Set on activation when there is more than one element and cleared by any scroll, so a
	/// release fires an event only for a tap that did not scroll.
	/// </summary>
	private bool toggle;
	
	//wheel direction
	private bool isVerticalWheel = true;
	/// <summary>
	/// A vertical move of exactly 8 from the activation point does not scroll; anything beyond it
	/// does.
	/// </summary>
	private float minDist = 8;
	
	/// <summary>
	/// Direction the outgoing element travels; the incoming element starts from the opposite side.
	/// </summary>
	private Vector2 hideOffset;
	
	public override void init()
	{
		if (initialized)
		{
			return;
		}
		base.init();
		createQuad();
		if (objHandler != null)
		{
			SimpleEventHandler[] btn = objHandler.GetComponents<SimpleEventHandler>();
			foreach (SimpleEventHandler sh in btn)
			{
				btnHandlers.Add(sh);
			}
		}
		SimpleEventHandler[] btn2 = this.gameObject.GetComponents<SimpleEventHandler>();
		foreach (SimpleEventHandler sh2 in btn2)
		{
			btnHandlers.Add(sh2);
		}
		if (btnHandlers == null)
		{
			Debug.Log("Warning: Button handler is null for Button: " + this.gameObject.name );
		}
		SimpleGUI.instance.addElement(this, true);
		for (int i = 0; i < wheelElements.Length; i++)
		{
			wheelElements[i].init();
			addElement(wheelElements[i]);
		}

		// The inspector value of elemInt chooses the element shown first.
		setCurrentIndex(elemInt);
	}
	
	public void addElement(SimpleGUIElement elem)
	{
		wheelList.Add(elem);
	}

	public void setCurrentIndex(int index)
	{
		elemInt = index;
		for (int i = 0; i < wheelList.Count; i++)
		{
			if (i == elemInt)
			{
				// Only the current element has full scale and sits at the wheel's position; all
				// others are scaled to zero so they are hidden.
				wheelList[i].transform.localScale = Vector3.one;
				wheelList[i].setPositionGuiRelative(relPos);
			}
			else
			{
				wheelList[i].transform.localScale = Vector3.zero;
			}
		}
	}

	public override void calcScreenRect()
	{
		// The screen rect spans vertex 0 and vertex 2 of the quad, taken as its lower-left and
		// upper-right corners.
		screenLL = myCam.WorldToScreenPoint(myTransform.TransformPoint (myVertices [0]));
		screenUR = myCam.WorldToScreenPoint(myTransform.TransformPoint (myVertices [2]));
		r.Set(screenLL.x, screenLL.y, screenUR.x - screenLL.x, screenUR.y - screenLL.y);
	}

	public void scrollUp()
	{
		int startingIndex = elemInt;
		hideOffset = new Vector2 (0, -0.06f);
		
		// Wraps past the end: with 3 elements, index 2 goes to 0, and scrollDown likewise wraps 0
		// to 2.
		elemInt++;
		if (elemInt >= wheelList.Count)
		{
			elemInt = 0;
		}
		scrollReady = false;
		toggle = false;

		animateElements(startingIndex, elemInt);
	}

	public void scrollDown()
	{
		int startingIndex = elemInt;
		hideOffset = new Vector2 (0, 0.06f);
		elemInt--;
		if (elemInt<0)
		{
			elemInt = wheelList.Count-1;
		}
		scrollReady = false;
		toggle = false;

		animateElements(startingIndex, elemInt);
	}

	public void animateElements(int indexHide, int indexShow)
	{
		//hide element
		SimpleGUIElementAnimator anim = new SimpleGUIElementAnimator(0,relPos+hideOffset,0.3f);
		wheelList[indexHide].animateToPositionGuiRelative(anim);
		wheelList[indexHide].animateScale(TransformAnimator.TransformOp.Set, Vector3.zero, Vector3.zero, 0.1f, 0.3f);
		
		//show new element
		wheelList[indexShow].setPositionGuiRelative(relPos-hideOffset);
		SimpleGUIElementAnimator anim2 = new SimpleGUIElementAnimator(0.3f,relPos,0.3f);
		wheelList[indexShow].animateToPositionGuiRelative(anim2);
		wheelList[indexShow].animateScale(TransformAnimator.TransformOp.Set, Vector3.one, Vector3.one, 0.3f, 0.3f);
	}

	public SimpleGUIElement getCurrentElement()
	{
		return wheelList[elemInt];
	}

	public override bool processActivated(Vector2 pos, int fingerId)
	{
		posActivated = pos;
		// With a single element there is nothing to scroll to, and a release fires nothing.
		if (wheelList.Count > 1)
		{
			scrollReady = true;
			toggle = true;
		}

		return true;
	}

	protected void fireEvent()
	{
		if (btnHandlers != null)
		{
			foreach (SimpleEventHandler sh in btnHandlers)
			{
				sh.onEvent(this);
			}
		}
	}

	public override bool processActiveContinued(Vector2 pos, Vector2 posDelta, int fingerId)
	{
		if (!scrollReady)
		{
			return true;
		}
		if (isVerticalWheel)
		{
			// Only the first move past minDist scrolls, because scrollUp and scrollDown clear
			// scrollReady; a rising y scrolls up.
			if (Mathf.Abs(pos.y - posActivated.y) > minDist)
			{
				if (pos.y - posActivated.y > 0)
				{
					scrollUp();
					fireEvent();
				}
				else
				{
					scrollDown();
					fireEvent();
				}
			}
		}
		return true;
	}

	public override bool processDeactivated(Vector2 pos, int fingerId)
	{
		// Deactivation stops scrolling but leaves toggle set, so a later release can still fire.
		scrollReady = false;
		return true;
	}

	public override bool processReleased(Vector2 pos, int fingerId)
	{
		if (toggle)
		{
			fireEvent();
			toggle = false;
		}
		return true;
	}

	public bool isToggle()
	{
		return toggle;
	}
}
