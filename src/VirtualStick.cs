/*
 * On-screen joystick for SimpleGUI. A touch inside a ring around the centre, or anywhere in the
 * lower-left area when floating, grabs the stick. Each touch event then turns the offset from the
 * centre into a unit direction vDir and a power from 0 to 1 and calls the handler's onStick. A
 * floating stick is hidden by scaling it to zero and is pinned under the finger on touch. In the
 * editor, WASD keys can drive the same state, and processController fills vDir and power from
 * mapped controller axes.
 */
using System;
using UnityEngine;

/// <summary>
/// Receivers override onStick and read vDir and power from the stick passed in.
/// </summary>
public class VirtualStickHandler : MonoBehaviour
{
	public virtual void onStick(VirtualStick stick)
	{
	}
}

[AddComponentMenu("SimpleGUI/VirtualStick")]
public class VirtualStick : SimpleQuad 
{
	public GameObject objHandler;
	protected VirtualStickHandler btnHandler;
	
	protected Vector2 centerPos;
	protected float span;
	protected float minSpan;
	protected float maxSpan;
	protected float totalSpan;
	public float minRadius = 0.1f;
	public float maxRadius = 1f;
	
	public bool isGrabbed = false;
	protected int fingerId;
	
	protected Vector2 vDiff;
	protected float vDiffMag;
	
	public bool enableGrab = true;
	public bool animateMovement = true;

	public bool floatingPos = true;
	protected bool isFloatingPinned = false;

	public string btnData1;
	public string btnData2;
	public int btnInt;
	
	public Vector2 vDir;
	public float power;
	public InputHandler.ControllerInput controlAxisX;
	public InputHandler.ControllerInput controlAxisY;

	private bool keysDownLastFrame;
	public bool simulateWASDKeys;

	void Awake ()
	{	
	}
	
	public override void init()
	{
		if (initialized )
			return;

		base.init();
		
		fingerId = -1;
		
		calcScreenRect();
		centerPos = r.getCenter();
		// Ring radii come from the quad's screen width. A 100 pixel wide quad gives a span of 40,
		// so with the default radii minSpan is 4 and maxSpan is 40.
		span = r.getSize().x*0.4f;
		minSpan = minRadius*span;
		maxSpan = maxRadius*span;
		
		if( objHandler != null ) {
			btnHandler = (VirtualStickHandler)objHandler.GetComponent(typeof(VirtualStickHandler));
		}
		else {
			btnHandler = (VirtualStickHandler)(gameObject.GetComponent(typeof(VirtualStickHandler)));
		}
		if( btnHandler == null ) {
			print ("Warning: Button handler is null for VirtualStick: "+gameObject.name);
		}
		
		SimpleGUI.instance.addElement(this, true);
		reset(true);

		// Key simulation in the editor turns floating off, so the stick is never unpinned and
		// stays visible at its placed position.
		if( simulateWASDKeys == true && Application.isEditor == true ) {
			floatingPos = false;
		}

		if( floatingPos == true ) {
			unpin(false);
		}
	}

	protected void setNewScreenPos(Vector2 p)
	{
		Vector2 guiPos = screenToGui(p);
		setPositionGuiRelative(guiPos);

		// need to update scale to prepare for next calcScreenRect(), but do not update sprite size
		Vector3 tempScale = myTransform.localScale;
		myTransform.localScale = Vector3.one;

		calcScreenRect();
		centerPos = r.getCenter();

		myTransform.localScale = tempScale;
	}

	

	void Update()
	{
		if( Application.isEditor == true && simulateWASDKeys == true ) {
			if( CutScene.cutSceneIsRunning == true ) {
				return;
			}

			bool isKeyPressed = false;

			// Each held key adds a full maxSpan along its axis. W plus D gives an offset of about
			// 1.41 maxSpan, which calcState clamps to power 1 along the diagonal.
			Vector2 posDir = Vector2.zero;
			if (Input.GetKey(KeyCode.W))  {
				isKeyPressed = true;
				posDir.y += maxSpan;
			}
			if (Input.GetKey(KeyCode.S))  
			{
				isKeyPressed = true;
				posDir.y -= maxSpan;
			}
			if (Input.GetKey(KeyCode.D))  
			{
				isKeyPressed = true;
				posDir.x += maxSpan;
			}
			if (Input.GetKey(KeyCode.A))  
			{
				isKeyPressed = true;
				posDir.x -= maxSpan;
			}

			if( isKeyPressed == true ) {
				calcState(centerPos+posDir);
				keysDownLastFrame = true;
			}
			else {
				// The stick is reset only on the frame the keys are released, so touch input is
				// left alone while no key is held.
				if( keysDownLastFrame == true ) {
					reset(true);
					keysDownLastFrame = false;
				}
			}
		}
	}


	public override void processController()
	{
		vDir = Vector2.zero;
		if( controlAxisX != InputHandler.ControllerInput.None ) {
			// Axis values are combined and their length becomes power before vDir is normalized;
			// power here is the raw axis length.
			vDir.x = InputHandler.instance.mapControllerInput[controlAxisX].getAxis();
		}
		if( controlAxisY != InputHandler.ControllerInput.None ) {
			vDir.y = InputHandler.instance.mapControllerInput[controlAxisY].getAxis();
		}
		power = vDir.magnitude;
		vDir.Normalize();
	}

	
	public override bool processActivated(Vector2 pos, int fingerId)
	{
		// This component's coroutines are stopped before the new touch is taken.
		StopAllCoroutines();

		if( floatingPos == true ) {
			pinToPos(pos, true);
		}

		if (enableGrab)
		{
			isGrabbed = true;

			// Storing the finger id lets isInBounds keep accepting this finger after it leaves the
			// ring.
			this.fingerId = fingerId;
		}
		
		calcState(pos);
		
		btnHandler.onStick(this);
		
		return true;
	}
	
	public override bool processActiveContinued(Vector2 pos, Vector2 posDelta, int fingerId)
	{
		calcState(pos);
		
		btnHandler.onStick(this);
		
		return true;
	}
	
	public override bool processDeactivated(Vector2 pos, int fingerId)
	{
		// Deactivation resets the stick only when grabbing is off; a grabbed stick waits for
		// processReleased.
		if (!enableGrab)
		{
			reset(true);

			btnHandler.onStick(this);

			if( floatingPos == true ) {
				unpin(true);
			}
		}
		
		return true;
	}
	
	public override bool processReleased(Vector2 pos, int fingerId)
	{
		if (enableGrab)
		{
			reset(true);
			
			btnHandler.onStick(this);
			
			if( floatingPos == true ) {
				unpin(true);
			}
		}
		
		return true;
	}
	
	private void reset(bool animateToCenter)
	{
		power = 0;
		
		isGrabbed = false;
		
		vDir = Vector2.zero;
		
		if (animateToCenter)
		{
			animateToPositionGuiRelative(relPos, 0, 0.3f);
		}
		else
		{
			setPositionGuiRelative(relPos);
		}
	}
	
	private void calcState(Vector2 pos)
	{
		vDir = (pos-centerPos);
		
		// Power is the offset length divided by maxSpan and clamped to 1. With maxSpan 40, a touch
		// 20 pixels to the right gives power 0.5 and vDir (1,0). A touch 60 pixels away gives
		// power 1, with the knob drawn at 40 pixels.
		power = vDir.magnitude/maxSpan;
		
		if (power > 1)
		{
			power = 1;
		}
		
		if (power < 0)
		{
			reset(true);
			return;
		}
		
		vDir = vDir.normalized;
		
		setPositionScreenAbsolute(centerPos+vDir*(power*maxSpan));
	}

	protected void pinToPos(Vector2 pos, bool animate)
	{
		// Moves the stick's centre under the touch and brings it back to full size.
		setNewScreenPos(pos);
		if( animate == true ) {
			animateScale(TransformAnimator.TransformOp.Animate, Vector3.one, Vector3.one, 0, 0.5f);
		}
		else {
			myTransform.localScale = Vector3.one;
		}
		isFloatingPinned = true;
	}
	protected void unpin(bool animate)
	{
		isFloatingPinned = false;
		if( animate == true ) {
			animateScale(TransformAnimator.TransformOp.Animate, Vector3.zero, Vector3.zero, 0, 0.5f);
		}
		else {
			myTransform.localScale = Vector3.zero;
		}
	}
	
	public override bool isInBounds(Vector2 pos, int fingerId)
	{
		if( floatingPos == true ) {

			// An unpinned floating stick accepts any touch left of 30% of the screen width and
			// below 65% of its height, so it can be pinned there.
			if (!isFloatingPinned && inLowerLeft(pos))
			{
				// pin the position of the gui
				return true;
			}
		}

		// The grabbing finger is accepted anywhere; other touches must land between minSpan and
		// maxSpan from the centre.
		if (isGrabbed && fingerId == this.fingerId)
		{
			return true;
		}
		
		vDiff = pos-centerPos;
		vDiffMag = vDiff.magnitude;
		if (vDiffMag > maxSpan)
		{
			return false;
		}
		
		if (vDiffMag < minSpan)
		{
			return false;
		}
		
		return true;
	}

	bool inLowerLeft(Vector2 pos)
	{
		if( pos.x < Screen.width*0.3f && pos.y < Screen.height*0.65f ) {
			return true;
		}

		return false;
	}

	public void forceReset()
	{	
		// Resets without animation and hides a floating stick at once.
		reset (false);

		if(floatingPos == true ) {
			unpin(false);
		}
	}

}
