/*
 * Runs the lockpicking minigame: one touch or the left stick aims the pick, and a second touch or
 * the right stick turns the lock. setKeyLock must be called before use; it picks a random unlock
 * direction and turn side and derives the threshold minDotUnlock from the lock level and the
 * player's attributes. Input callbacks record per-finger state in swipeTouchInfo, and while the
 * lock is locked Update reads that state each frame in updateLockpicking to aim, turn, unlock or
 * break the pick. A break plays a drop animation in doPickBreak, uses up one lockpick and then
 * either resumes or returns to the game GUI. Unlocking swings the lock open and returns to the
 * game GUI about a second later.
 */
using UnityEngine;
using System;
using System.Collections;

public class GuiLockpick : SimpleGUIElement 
{
	/// <summary>
	/// Number of recent frame deltas averaged in processActiveContinued.
	/// </summary>
	protected static int SMOOTHING = 10;
	
	public static GuiLockpick instance;
	
	public SimpleObject	objLock;
	public SimpleObject objLockpick1;
	
	
	public AudioClip	clipUnlock;
	public AudioClip	clipLockpickBreak;
	
	public SimpleText txtTitle;
	
	/// <summary>
	/// Fractions of screen height that bound the touch band accepted by isInBounds.
	/// </summary>
	public float minRelY = 0f;
	public float maxRelY = 1f;
	
	public float sensitivity = 30;
	private float ymove;
	private float xmove;
	
	public int Xlimit = 30;
	
	private int iteration;
	
	public float xaggregate = 0f;	
	private float yaggregate = 0f;
	
	protected float screenYMin;
	protected float screenYMax;
	
	protected Transform tCamMain;
	
	protected float tmp;
	protected float tmp2;

	protected RaycastHit hitInfo;
	protected int touchCount;
	
	/// <summary>
	/// One slot per finger id. Awake fills every slot, so callbacks index by fingerId directly,
	/// which must stay below InputHandler.MAX_TOUCHES.
	/// </summary>
	protected SwipeTouchInfo[] swipeTouchInfo = new SwipeTouchInfo[InputHandler.MAX_TOUCHES];
	
	protected KeyLock keyLock;
	
	/// <summary>
	/// Unit screen direction the pick must point towards; it is compared with the pick direction by
	/// dot product.
	/// </summary>
	protected Vector2 vUnlockDir;
	
	protected float[] xDeltas = new float[SMOOTHING];
	protected float[] yDeltas = new float[SMOOTHING];
	
	protected Ray ray = new Ray(Vector3.zero, Vector3.forward);
	
	protected float timeShowGameGui;
	
	protected Vector2 leftAxis;
	protected Vector2 rightAxis;
	
	protected int activeFinger1;
	protected int activeFinger2;
	
	protected Vector2 scratchDiff1;
	protected Vector2 scratchDiff2;
	
	protected float scratchDistance1;
	protected float scratchDistance2;
	
	protected Vector2 lastPosTurn;
	protected float turnSpeed = 0.25f;
	
	protected Vector2 center;
	
	protected Vector2 pickDir;
	protected float dot;
	
	/// <summary>
	/// Dot product the pick direction must reach to open the lock; recomputed by calcMinDot.
	/// </summary>
	protected float minDotUnlock = .9f;
	
	/// <summary>
	/// Lock rotation in degrees once the lock is open, and the only side the lock may be turned
	/// towards while it is locked.
	/// </summary>
	protected float unlockAngle;
	
	/// <summary>
	/// False while no lock is set and while a broken pick is dropping; in that state
	/// updateLockpicking assigns no fingers.
	/// </summary>
	protected bool lockPickReady = false;
	
	protected float timeLastSkillIncrease = 0;
	
	private void Awake()
	{		
		instance = this;
		
		for (int x = 0; x < InputHandler.MAX_TOUCHES; x++)
		{
			swipeTouchInfo[x] = new SwipeTouchInfo();
		}
	}

	/// <summary>
	/// Screen bounds and center are taken from the screen size at this call, so they do not follow
	/// later resolution changes.
	/// </summary>
	public override void init ()
	{
		screenYMin = minRelY * Screen.height;
		screenYMax = maxRelY * Screen.height;
		
		SimpleGUI.instance.addElement(this, true);		
		
		tCamMain = Camera.main.transform;
		
		
		center = new Vector2(Screen.width * .5f, Screen.height * .5f);
		
		myCam = SimpleGUI.instance.getCamera();
	}
	
	/// <summary>
	/// New arrays start all zero, so the smoothing averages restart from zero.
	/// </summary>
	public void resetInputDeltas()
	{
		xDeltas = new float[SMOOTHING];
		yDeltas = new float[SMOOTHING];
	}
	
	public void resetSwipeTouches()
	{
		for (int x = 0; x < InputHandler.MAX_TOUCHES; x++)
		{
			swipeTouchInfo[x].isActivated = false;
		}		
		
	}
	
	public void resetSwipeTouchPositions()
	{
		for (int x = 0; x < InputHandler.MAX_TOUCHES; x++)
		{
			swipeTouchInfo[x].posActivateStart = swipeTouchInfo[x].posCurrent;
		}		
		
	}
	
	/// <summary>
	/// Update and calcMinDot read keyLock, so this must run before the element is enabled. The lock
	/// is reset to upright and the pick to its rest position, and the unlock side is chosen 50/50
	/// between -35 and 35 degrees. insideUnitCircle can return the zero vector, which cannot be
	/// normalized, hence the fallback to right.
	/// </summary>
	public void setKeyLock(KeyLock keyLock)
	{
		this.keyLock = keyLock;
		
		objLock.transform.rotation = Quaternion.identity;
		objLockpick1.myObject.transform.localPosition = Vector3.zero;
		
		if (UnityEngine.Random.Range(0, 100) < 50)
		{
			unlockAngle = -35;
		}
		else
		{
			unlockAngle = 35;
		}
		
		vUnlockDir = UnityEngine.Random.insideUnitCircle;
		
		if (vUnlockDir == Vector2.zero)
			vUnlockDir = Vector2.right;
		
		vUnlockDir.Normalize();
		
		calcMinDot();		
		
		txtTitle.setText("Pick Lock (" + keyLock.lockLevel + ")");
		
		lockPickReady = true;
	}
	
	/// <summary>
	/// Starts at 0.5, subtracts the PICK_LOCK and STEALTH_ACTION percentages, adds 0.1 per lock
	/// level step and clamps the result to 0..1. Example: a lock level of integer value 3 with the
	/// two attributes at 0.2 and 0.1 gives 0.5 - 0.2 + 0.3 - 0.1 = 0.5, so the pick must be within
	/// 60 degrees of vUnlockDir.
	/// </summary>
	protected void calcMinDot()
	{
		minDotUnlock = .50f;
		minDotUnlock -= GameActorPlayer.instance.attMgr.getAttributeValueAsPercent(Attribute.AttributeId.PICK_LOCK);
		minDotUnlock += (int)keyLock.lockLevel * .10f;
		minDotUnlock -= GameActorPlayer.instance.attMgr.getAttributeValueAsPercent(Attribute.AttributeId.STEALTH_ACTION);
		
		minDotUnlock = Mathf.Clamp(minDotUnlock, 0, 1);
	}
	
	public override bool processActivated(Vector2 pos, int fingerId)
	{		
		swipeTouchInfo[fingerId].posActivateStart = pos;
		swipeTouchInfo[fingerId].isActivated = true;
		
		
		
		resetInputDeltas();
		return true;
	}
	
	/// <summary>
	/// Each delta goes into ring buffer slot iteration % SMOOTHING, then all SMOOTHING slots are
	/// averaged and scaled by sensitivity and frame time. Example: ten stored x deltas summing 50
	/// average to 5; times 30 that is 150, and over a 0.02 second frame that is 3.
	/// </summary>
	public override bool processActiveContinued(Vector2 pos, Vector2 posDelta, int fingerId)
	{		
		touchCount++;
		
		swipeTouchInfo[fingerId].posCurrent = pos;
		swipeTouchInfo[fingerId].posDelta = posDelta;
		
		yDeltas[iteration % SMOOTHING] = posDelta.y;
		xDeltas[iteration % SMOOTHING] = posDelta.x;
		
		iteration++;
		
		xaggregate = 0;
		foreach (float f in xDeltas) { xaggregate += f; }
		xaggregate = xaggregate / SMOOTHING;
		xaggregate = xaggregate* sensitivity;
		xaggregate = xaggregate * Time.deltaTime;
		
		yaggregate = 0;
		foreach (float f in yDeltas) { yaggregate += f; }
		yaggregate = yaggregate / SMOOTHING;
		yaggregate = yaggregate * sensitivity;
		yaggregate = yaggregate * Time.deltaTime;

		return true;
	}
	
	/// <summary>
	/// Returns at once when disabled. While the lock is locked it runs the minigame; otherwise it
	/// swings the lock towards unlockAngle and, once timeShowGameGui has passed, shows the game GUI
	/// and pushes that time far ahead so this happens once.
	/// </summary>
	private void Update()
	{
		if (!isEnabled)
			return;
		
		if (keyLock.isLocked())
		{
			updateLockpicking();
		}
		else
		{
			objLock.transform.rotation = Quaternion.Slerp(objLock.transform.rotation, Quaternion.Euler(0, 0, unlockAngle), 2 * Time.deltaTime);
			
			if (Time.time > timeShowGameGui)
			{
				SimpleGUI.instance.showOnlyElementsWithTag(MyGameMgr.TAG_GUI_GAME);
				timeShowGameGui = Time.time + 9999;
			}
		}
		
		touchCount = 0;
	}
	
	protected bool verifyHasLockpick()
	{
		if (GameActorPlayer.instance.inventory.findItembyId("Lockpick") != null)
			return true;
		
		return false;
	}
	
	/// <summary>
	/// Maps the sticks onto touch slots. The left stick places finger 0 at the center plus 100
	/// pixels times the axis and keeps it active. The right stick, beyond 0.01 magnitude, activates
	/// finger 1 with a delta of 20 times the axis, which turns the lock.
	/// </summary>
	public override void processController()
	{
		resetInputDeltas();	// inhibit movemnt while in swipe mode
		
		leftAxis.x = InputHandler.instance.mapControllerInput[InputHandler.ControllerInput.LStickX].getAxis();
		leftAxis.y = InputHandler.instance.mapControllerInput[InputHandler.ControllerInput.LStickY].getAxis();

		swipeTouchInfo[0].isActivated = true;
		swipeTouchInfo[0].posCurrent = center + (leftAxis * 100);
		
		
		rightAxis.x = InputHandler.instance.mapControllerInput[InputHandler.ControllerInput.RStickX].getAxis();
		rightAxis.y = InputHandler.instance.mapControllerInput[InputHandler.ControllerInput.RStickY].getAxis();
		
		if (rightAxis.magnitude > .01f)
		{		
			swipeTouchInfo[1].isActivated = true;
			swipeTouchInfo[1].posCurrent = center + rightAxis;
			swipeTouchInfo[1].posDelta =  rightAxis * 20;
		}
		else
			swipeTouchInfo[1].isActivated = false;
	
	}
	
	protected void updateLockpicking()
	{
		
		// The first two active slots, in index order, become the aiming and turning fingers. With
		// lockPickReady false both stay -1, and only the pull back at the end runs.
		activeFinger1 = -1;
		activeFinger2 = -1;
		
		if (lockPickReady)
		{		
			for (int x = 0; x < InputHandler.MAX_TOUCHES; x++)
			{
				if (swipeTouchInfo[x].isActivated)
				{
					if (activeFinger1 < 0)
					{
						activeFinger1 = x;
					}
					else if (activeFinger2 < 0)
					{
						activeFinger2 = x;
					}
				}
			}
			
		}
		
		dot = 0;
		
		if (activeFinger1 > -1)
		{

			// In the editor, with two fingers active, the pick keeps its previous aim, so turning
			// does not also move the pick.
			if (!Application.isEditor || activeFinger2 <= -1)
			{
				// newDir works out to the touch's world point on the GUI camera's near plane, and
				// the pick model is pointed along it.
				Vector3 newUp = getWorldPos(swipeTouchInfo[activeFinger1].posCurrent) + objLock.transform.position;
				Vector3 anchorPoint = objLock.transform.position;
				Vector3 newDir = newUp - anchorPoint;
				
				objLockpick1.myObject.transform.LookAt(newDir);
					
				pickDir = swipeTouchInfo[activeFinger1].posCurrent - center;
			}
			
			if (!objLockpick1.audio.isPlaying)
				objLockpick1.audio.Play();
			
			// dot runs from -1 to 1, where 1 means the pick points straight along vUnlockDir.
			dot = Vector2.Dot(pickDir.normalized, vUnlockDir.normalized);
			
			Debug.Log("Lock dot: " + dot + ", minDot: " + minDotUnlock);
		
			if (activeFinger2 > -1)
			{
				// The turn direction depends on which side of center the turning finger is, so
				// circling around the center keeps turning the lock one way. Example: right of
				// center, dragging up gives positive radians; the same drag left of center gives
				// negative radians.
				Vector2 diff = swipeTouchInfo[activeFinger2].posDelta;
				float radians = 0;
				if (swipeTouchInfo[activeFinger2].posCurrent.x > center.x)
				{
					radians += diff.y * turnSpeed * Time.deltaTime;
				}
				else
				{
					radians -= diff.y * turnSpeed * Time.deltaTime;
				}
				
				if (swipeTouchInfo[activeFinger2].posCurrent.y < center.y)
				{
					radians +=  diff.x * turnSpeed * Time.deltaTime;
				}
				else
				{
					radians -= diff.x * turnSpeed * Time.deltaTime;
				}
				
				if (Mathf.Abs(radians) > 0)
				{
					if (!objLock.audio.isPlaying)					
						objLock.audio.Play();
					
					objLock.transform.RotateAround(Vector3.forward, radians);
				}				
				
				// Unlock and break are checked only while a turning finger is active. Unlocking
				// awards PICK_LOCK with the player level plus the lock level and sets
				// timeShowGameGui one second ahead.
				if (checkUnlock())
				{
					GameActorPlayer.instance.onSkillSuccess(Attribute.AttributeId.PICK_LOCK, GameActorPlayer.instance.level + (int)keyLock.lockLevel);
					
					keyLock.lockLevel = KeyLock.LockLevel.Unlocked;
					
					audio.clip = clipUnlock;
					audio.Play();
					
					// a witnessed lockpick costs reputation
					if (MyGameMgr.getInstance().isCrimeWitnessed())
					{
						GameActorPlayer.instance.modifyReputation(-100);
					}
					
					timeShowGameGui = Time.time + 1;
				}
				else if (checkLockpickBreak())
				{
					lockPickReady = false;
					
					if (objLockpick1.audio.isPlaying)
						objLockpick1.audio.Stop();
					
					// The skill award for a break is limited to once every five seconds, and the
					// threshold is recomputed afterwards because PICK_LOCK feeds calcMinDot.
					if (Time.time - timeLastSkillIncrease > 5)
					{
						GameActorPlayer.instance.onSkillSuccess(Attribute.AttributeId.PICK_LOCK, GameActorPlayer.instance.level);
						timeLastSkillIncrease = Time.time;
						calcMinDot();
					}
						
					
					
					StartCoroutine(doPickBreak());
				}
			}
		}

		// While still locked, the lock is pulled back towards upright by a random fraction between
		// 0.1 and |minDotUnlock - dot| clamped to 0.1..1. Example: minDot 0.5 and dot -0.3 give a
		// limit of 0.8; a dot of 0.45 gives 0.05, which is raised to 0.1.
		if (keyLock.isLocked()) // try twisting back and forth
		{	
			float currentRandLimit = Mathf.Abs(minDotUnlock - dot);
			currentRandLimit = Mathf.Clamp(currentRandLimit, .1f, 1);
			
			objLock.transform.rotation = Quaternion.Slerp(objLock.transform.rotation, Quaternion.identity, UnityEngine.Random.Range(.1f, currentRandLimit));
			
			//clamp rotation to close direction
			if (unlockAngle > 0 && getCurrentAngle() < 0)
			{
				objLock.transform.rotation = Quaternion.Slerp(objLock.transform.rotation, Quaternion.identity, UnityEngine.Random.Range(.1f, 1f));
			}
			else if (unlockAngle < 0 && getCurrentAngle() > 0)
			{
				objLock.transform.rotation = Quaternion.Slerp(objLock.transform.rotation, Quaternion.identity, UnityEngine.Random.Range(.1f, 1f));	
			}
		}
		
		
	}
	
	/// <summary>
	/// Maps eulerAngles.z from 0..360 into -180..180; for example 350 becomes -10.
	/// </summary>
	protected float getCurrentAngle()
	{
		float angle = objLock.transform.eulerAngles.z;
		if (angle > 180)
			angle -= 360;
		
		return angle;
	}
	
	
	protected bool checkUnlock()
	{
		//check for correct direction
		if (dot >= minDotUnlock)
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// A break needs the pick off the unlock direction and the lock turned more than 15 degrees
	/// either way from upright.
	/// </summary>
	protected bool checkLockpickBreak()
	{
		
		if (dot < minDotUnlock)
		{
			//at lock angel
			float angle = objLock.transform.eulerAngles.z;
			if (angle > 180)
				angle -= 360;
			
			
			
			if (Mathf.Abs(angle) > 15)
			{
				return true;
			}	
		}
			
		return false;
	}
	
	/// <summary>
	/// Returns the ray origin, which is the touch's world point on the GUI camera's near plane.
	/// </summary>
	protected Vector3 getWorldPos(Vector2 touchPos)
	{		
		ray = myCam.ScreenPointToRay(new Vector3(touchPos.x, touchPos.y, myCam.nearClipPlane));
		return ray.origin;
	}
	
	/// <summary>
	/// Each frame it lerps from the current position with t rising over one second, reaching
	/// dropPosLocal at the end. Then one lockpick item is consumed, and the minigame resumes only
	/// if another lockpick remains.
	/// </summary>
	protected IEnumerator doPickBreak()
	{
		audio.clip = clipLockpickBreak;
		audio.Play();
		
		Vector3 dropPosLocal = new Vector3(0, -10, 0);
		
		float TIME_DROP_PICK = 1;
		
		float timeElapsed = 0;
		bool done = false;
		
		while (!done)
		{	
			timeElapsed += Time.deltaTime;
			float t = timeElapsed / TIME_DROP_PICK;
			
			if (t >= 1)
			{
				t = 1; 
				done = true;
			}		
			
			//update anim control values	- 0 to 1 range		
			objLockpick1.myObject.transform.localPosition = Vector3.Lerp(objLockpick1.myObject.transform.localPosition, dropPosLocal, t);
			
			yield return null;
		}
			
		ItemInstance itemBroke = GameActorPlayer.instance.inventory.findItembyId("Lockpick");

		if (itemBroke != null)
			GameActorPlayer.instance.inventory.consumeItemInstance(itemBroke);
			
			
		if (!verifyHasLockpick())
		{
			lockPickReady = false;
			SimpleGUI.instance.showOnlyElementsWithTag(MyGameMgr.TAG_GUI_GAME);
			MyGameMgr.getInstance().showMessage("You need a lockpick.");
		}
		else
		{
			objLockpick1.myObject.transform.localPosition = Vector3.zero;
			lockPickReady = true;
		}
	}
	
	/// <summary>
	/// Only the band between screenYMin and screenYMax is accepted; for example, minRelY 0.2 on a
	/// 1000 pixel high screen rejects touches below y 200.
	/// </summary>
	public override bool isInBounds (Vector2 pos, int fingerId)
	{
		if (pos.y < screenYMin)
			return false;
		else if (pos.y > screenYMax)
			return false;
		
		return true;
	}
	
	/// <summary>
	/// Deactivation and release both clear the slot, so updateLockpicking stops counting that
	/// finger.
	/// </summary>
	public override bool processDeactivated(Vector2 pos, int fingerId)
	{		
		swipeTouchInfo[fingerId].posCurrent = pos;
		swipeTouchInfo[fingerId].isActivated = false;
		return true;
	}
	
	public override bool processReleased(Vector2 pos, int fingerId)
	{	
		swipeTouchInfo[fingerId].posCurrent = pos;
		swipeTouchInfo[fingerId].isActivated = false;
		return false;
	}

	public override bool processSingleTap (Vector2 pos, int fingerId)
	{		
		return false;
	}
	
	public override bool processDoubleTap(Vector2 pos, int fingerId)
	{
		return true;
	}
}
