using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Base of every SimpleGUI widget. GUI relative positions run from (0,0) at the upper left to (1,1) at the
/// lower right of the screen; screen positions are pixels from the lower left, as touches report them. The
/// element's transform is placed through the GUI camera (SimpleGUI.getCamera), so world and screen agree.
/// A child's relPos is relative to its parent element.
/// </summary>
[AddComponentMenu("SimpleGUI/SimpleGUIElement")]
public class SimpleGUIElement : MonoBehaviour
{
	/** Which point of the element relPos names. */
	public enum AnchorPoint
	{
		UPPER_LEFT,
		CENTER,
		LOWER_LEFT
	}

	/** Where a text label sits on its element. */
	public enum LabelPos
	{
		CENTER,
		RIGHT
	}

	public Vector2 relPos;
	public AnchorPoint anchorPoint;
	/** Higher layers get input first. */
	public int guiLayer;
	public bool useAutoLayout = true;
	public int containerOrder;
	public SimpleText textLabel;

	public string elemData1;
	public string elemData2;
	public int elemInt;
	public float elemFloat;

	public GUIEffect effectShow;
	public GUIEffect effectHide;
	public GUIEffect effectActivated;
	public GUIEffect effectDeactivated;
	public GUIEffect effectReleased;

	/** Visible and taking input. */
	public bool isEnabled = true;

	/** Screen rect, lower left based. */
	public RectLL r = new RectLL(0, 0, 0, 0);

	protected bool initialized;
	protected SimpleGUIElement parent;
	protected List<SimpleGUIElement> listChildren = new List<SimpleGUIElement>();
	protected object dataObject;
	protected Vector4 clipRect = new Vector4(0, 0, 1, 1);
	/** Bumped by stopAnimation; running animations end when it changes. */
	protected int animId;

	private Transform cachedTransform;
	private Camera cachedCam;

	protected Transform myTransform
	{
		get { if (cachedTransform == null) cachedTransform = transform; return cachedTransform; }
		set { cachedTransform = value; }
	}

	protected Camera myCam
	{
		get { if (cachedCam == null) cachedCam = SimpleGUI.instance.getCamera(); return cachedCam; }
		set { cachedCam = value; }
	}

	/// <summary>
	/// Called once by SimpleGUI (or the owner) after the element is known to the GUI. A container takes the
	/// elements on its child transforms as children.
	/// </summary>
	public virtual void init()
	{
		if (initialized)
			return;
		initialized = true;

		if (isContainer())
		{
			for (int i = 0; i < myTransform.childCount; i++)
			{
				SimpleGUIElement elem = myTransform.GetChild(i).GetComponent<SimpleGUIElement>();
				if (elem != null && elem != textLabel)
					addChildElement(elem);
			}
		}
		updatePosition();
	}

	public static int Compare(SimpleGUIElement a, SimpleGUIElement b)
	{
		return a.containerOrder.CompareTo(b.containerOrder);
	}

	public virtual bool isContainer()
	{
		return false;
	}

	// touch hooks: return true to consume the event

	public virtual bool isInBounds(Vector2 pos, int fingerId)
	{
		return r.Contains(pos);
	}

	public virtual bool processActivated(Vector2 pos, int fingerId)
	{
		return false;
	}

	public virtual bool processActiveContinued(Vector2 pos, Vector2 posDelta, int fingerId)
	{
		return false;
	}

	public virtual bool processDeactivated(Vector2 pos, int fingerId)
	{
		return false;
	}

	public virtual bool processReleased(Vector2 pos, int fingerId)
	{
		return false;
	}

	public virtual bool processSingleTap(Vector2 pos, int fingerId)
	{
		return false;
	}

	public virtual bool processDoubleTap(Vector2 pos, int fingerId)
	{
		return false;
	}

	public virtual bool processSwipe(Vector2 posStart, Vector2 posEnd)
	{
		return false;
	}

	public virtual void processController()
	{
	}

	public virtual void processMouseAndKey()
	{
	}

	// show / hide

	public void show()
	{
		show(true);
	}

	public void hide()
	{
		hide(true);
	}

	public virtual void show(bool immediate)
	{
		isEnabled = true;
		if (renderer != null)
			renderer.enabled = true;
		if (textLabel != null)
			textLabel.show(immediate);
		calcScreenRect();
		onShow();
		if (effectShow != null)
			effectShow.execute(this);
	}

	/// <summary>
	/// With a hide effect and not immediate, the effect runs instead of switching the renderer off.
	/// </summary>
	public virtual void hide(bool immediate)
	{
		isEnabled = false;
		if (effectHide != null && !immediate)
		{
			effectHide.execute(this);
			return;
		}
		if (renderer != null)
			renderer.enabled = false;
		if (textLabel != null)
			textLabel.hide(immediate);
		onHide();
	}

	/// <summary>
	/// Lets the event handlers on this object fill in the element as it shows.
	/// </summary>
	public virtual void onShow()
	{
		foreach (SimpleEventHandler h in GetComponents<SimpleEventHandler>())
			h.onShowElement(this);
	}

	public virtual void onHide()
	{
	}

	// hierarchy and data

	public void addChildElement(SimpleGUIElement elem)
	{
		if (!listChildren.Contains(elem))
			listChildren.Add(elem);
		elem.parent = this;
		elem.myTransform.parent = myTransform;
	}

	public SimpleGUIElement getParent()
	{
		return parent;
	}

	public void clearParent(Transform tNewParent)
	{
		parent = null;
		myTransform.parent = tNewParent;
	}

	public Transform getTransform()
	{
		return myTransform;
	}

	public void setDataObject(object obj)
	{
		dataObject = obj;
	}

	public object getDataObject()
	{
		return dataObject;
	}

	public void setClipRect(Vector4 rect)
	{
		clipRect = rect;
	}

	public SimpleText getTextElement()
	{
		if (textLabel == null)
			return this as SimpleText;
		return textLabel;
	}

	public void setLabelText(string s)
	{
		if (textLabel == null)
		{
			textLabel = SimpleText.create(s, true, SimpleGUI.TextStyle.TextStyle1);
			textLabel.transform.parent = myTransform;
			if (!isEnabled)
				textLabel.hide(true);
		}
		else
			textLabel.setText(s);
		positionLabel();
	}

	public void positionLabel()
	{
		if (textLabel == null)
			return;
		if (textLabel.labelPos == LabelPos.RIGHT)
		{
			textLabel.anchorPoint = AnchorPoint.UPPER_LEFT;
			textLabel.setPositionScreenAbsolute(r.getUpperRight());
		}
		else
		{
			textLabel.anchorPoint = AnchorPoint.CENTER;
			textLabel.setPositionScreenAbsolute(r.getCenter());
		}
	}

	// coordinates

	public Vector2 guiToScreen(Vector2 gui)
	{
		return new Vector2(gui.x * Screen.width, (1f - gui.y) * Screen.height);
	}

	public Vector2 screenToGui(Vector2 pos)
	{
		return new Vector2(pos.x / Screen.width, 1f - pos.y / Screen.height);
	}

	/** Relative size or offset to pixels; y is not flipped. */
	public Vector2 relToScreen(Vector2 rel)
	{
		return new Vector2(rel.x * Screen.width, rel.y * Screen.height);
	}

	public Vector2 screenToRel(Vector2 pos)
	{
		return new Vector2(pos.x / Screen.width, pos.y / Screen.height);
	}

	/** Pixels to world units of the orthographic GUI camera. */
	public Vector2 screenSizeToWorldSize(Vector2 size)
	{
		return size * (2f * myCam.orthographicSize / Screen.height);
	}

	/** Position summed up over the parents, GUI relative. */
	public Vector2 getInheritedPos()
	{
		if (parent != null)
			return parent.getInheritedPos() + relPos;
		return relPos;
	}

	public void setPositionGuiRelative(Vector2 pos)
	{
		relPos = pos;
		updatePosition();
	}

	public void setPositionScreenAbsolute(Vector2 pos)
	{
		relPos = screenToGui(pos);
		if (parent != null)
			relPos -= parent.getInheritedPos();
		placeAtScreen(pos);
	}

	public virtual void updatePosition()
	{
		placeAtScreen(guiToScreen(getInheritedPos()));
	}

	/** Moves the transform to the screen point; nearer the camera for higher layers. */
	protected void placeAtScreen(Vector2 pos)
	{
		myTransform.position = myCam.ScreenToWorldPoint(new Vector3(pos.x, pos.y, 10f - guiLayer * 0.1f)) + getWorldOffsetCenter();
		calcScreenRect();
		positionLabel();
	}

	public virtual Vector3 getWorldOffsetCenter()
	{
		return Vector3.zero;
	}

	public virtual Vector3 getWorldSize()
	{
		return Vector3.zero;
	}

	/** Lower left corner of a box of the given size relative to the anchor. */
	protected Vector2 getAnchorOffset(Vector2 size)
	{
		if (anchorPoint == AnchorPoint.CENTER)
			return size * -0.5f;
		if (anchorPoint == AnchorPoint.LOWER_LEFT)
			return Vector2.zero;
		return new Vector2(0, -size.y);
	}

	public virtual void calcScreenRect()
	{
		Vector3 ws = getWorldSize();
		Vector2 o = getAnchorOffset(ws);
		Vector3 ll = myCam.WorldToScreenPoint(myTransform.position + new Vector3(o.x, o.y, 0));
		Vector3 ur = myCam.WorldToScreenPoint(myTransform.position + new Vector3(o.x + ws.x, o.y + ws.y, 0));
		r.Set(ll.x, ll.y, ur.x - ll.x, ur.y - ll.y);
	}

	public Bounds getWorldBounds()
	{
		Vector3 ws = getWorldSize();
		Vector2 o = getAnchorOffset(ws);
		return new Bounds(myTransform.position + new Vector3(o.x + ws.x * 0.5f, o.y + ws.y * 0.5f, 0), ws);
	}

	public virtual void layout()
	{
		updatePosition();
	}

	// animations, driven by unscaled GUI time

	public void animateToPositionGuiRelative(Vector2 pos, float delayTime, float animTime)
	{
		animateToPositionGuiRelative(new SimpleGUIElementAnimator(delayTime, pos, animTime));
	}

	public void animateToPositionGuiRelative(SimpleGUIElementAnimator anim)
	{
		Vector2 from = relPos;
		StartCoroutine(runAnimation(anim.delay, anim.times, i => from = relPos, (i, t) => setPositionGuiRelative(Vector2.Lerp(from, anim.positions[i], t))));
	}

	/// <summary>
	/// Set jumps to <paramref name="from"/> at once, Animate starts there after the delay; both then move to
	/// <paramref name="to"/>.
	/// </summary>
	public void animateLocalPos(TransformAnimator.TransformOp op, Vector3 from, Vector3 to, float delayTime, float animTime)
	{
		if (op == TransformAnimator.TransformOp.OFF)
			return;
		if (op == TransformAnimator.TransformOp.Set)
			myTransform.localPosition = from;
		StartCoroutine(runAnimation(delayTime, new float[] { animTime }, i => { }, (i, t) => myTransform.localPosition = Vector3.Lerp(from, to, t)));
	}

	public void animateScale(TransformAnimator.TransformOp op, Vector3 from, Vector3 to, float delayTime, float animTime)
	{
		if (op == TransformAnimator.TransformOp.OFF)
			return;
		if (op == TransformAnimator.TransformOp.Set)
			myTransform.localScale = from;
		StartCoroutine(runAnimation(delayTime, new float[] { animTime }, i => { }, (i, t) => myTransform.localScale = Vector3.Lerp(from, to, t)));
	}

	/// <summary>
	/// Spins around the axis at the speed in degrees per second; a negative time spins until stopAnimation.
	/// </summary>
	public void animateRotation(Vector3 axis, float speed, float delayTime, float animTime, bool worldSpace)
	{
		StartCoroutine(doRotation(axis, speed, delayTime, animTime, worldSpace ? Space.World : Space.Self));
	}

	IEnumerator doRotation(Vector3 axis, float speed, float delayTime, float animTime, Space space)
	{
		int id = animId;
		for (float t = -delayTime; animTime < 0f || t < animTime; t += SimpleGUI.instance.timeDeltaReal)
		{
			if (t >= 0f)
				myTransform.Rotate(axis, speed * SimpleGUI.instance.timeDeltaReal, space);
			yield return null;
			if (id != animId)
				yield break;
		}
	}

	public void stopAnimation()
	{
		animId++;
	}

	/// <summary>
	/// Waits the delay, then runs each key for its time: begin(i) as it starts, apply(i, 0..1) each frame and
	/// apply(i, 1) at its end. Without delay and time it completes at once.
	/// </summary>
	protected IEnumerator runAnimation(float delayTime, float[] times, System.Action<int> begin, System.Action<int, float> apply)
	{
		int id = animId;
		for (float t = delayTime; t > 0f; t -= SimpleGUI.instance.timeDeltaReal)
		{
			yield return null;
			if (id != animId)
				yield break;
		}
		for (int i = 0; i < times.Length; i++)
		{
			begin(i);
			for (float t = 0f; t < times[i]; t += SimpleGUI.instance.timeDeltaReal)
			{
				apply(i, t / times[i]);
				yield return null;
				if (id != animId)
					yield break;
			}
			apply(i, 1f);
		}
	}
}
