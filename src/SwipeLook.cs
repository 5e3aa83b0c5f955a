/*
 * Turns swipe, mouse and controller input into a yaw for the player body and a pitch for the
 * camera control transform, and tracks the object in front of the camera to drive a look label,
 * the reticule texture and the activate button icon. The input handlers average recent deltas in
 * small ring buffers, add them to angleY and angleUp, and call updateLook to rebuild the target
 * quaternions. LateUpdate then eases the real transforms toward those targets each frame, picks
 * the look target and applies any drag. Touch handlers keep per-finger state in swipeTouchInfo,
 * which handleMultiTouch reads for two-finger gestures, and a long press on a physics object
 * starts a drag through its rigidbody. init caches the player, the camera transforms and the layer
 * mask that all later methods use.
 */
using UnityEngine;

[AddComponentMenu("SimpleGUI/SwipeLook")]
public class SwipeLook : SimpleGUIElement
{
    /// <summary>
    /// Message sent with SendMessage and DontRequireReceiver, so an object with no handler ignores
    /// it.
    /// </summary>
    public static string MSG_ACTIVATE = "onActivate";

    public GameObject target;

    /// <summary>
    /// Layer numbers that init ORs into layerMask; each is masked to 0..31 before shifting.
    /// </summary>
    public int[] lookLayers;

    public float turnSpeed = 20f;

    /// <summary>
    /// The four rel fields are fractions of the screen that init turns into the pixel rectangle
    /// isInBounds tests, e.g. a 1920 wide screen gives x 576..1344.
    /// </summary>
    public float minRelX = 0.3f;

    public float maxRelX = 0.7f;

    public float minRelY = 0.2f;

    public float maxRelY = 0.85f;

    /// <summary>
    /// Largest distance, in world units, between the camera ray hit and the player for LateUpdate
    /// to look at the hit object.
    /// </summary>
    public float lookRange = 2f;

    /// <summary>
    /// Scales averaged input into degrees per second; controller input multiplies it again by 10
    /// (MogaPro) or 3.
    /// </summary>
    public float sensitivity = 30f;

    private int Xlimit = 30;

    /// <summary>
    /// Tap distance limit for friendly targets in processSingleTap.
    /// </summary>
    public float activateRange = 3f;

    /// <summary>
    /// Tap distance limit for enemy targets in processSingleTap.
    /// </summary>
    public float targetEnemyRange = 20f;

    private float ymove;

    private float xmove;

    /// <summary>
    /// Input sample counter; iteration % SMOOTHING picks the ring buffer slot to overwrite.
    /// </summary>
    private int iteration;

    /// <summary>
    /// Yaw change in degrees produced by the latest input call.
    /// </summary>
    public float xaggregate;

    private float yaggregate;

    /// <summary>
    /// Samples per ring buffer; the averages divide the buffer sum by this, so one 10 px swipe
    /// sample among zeros averages to 1 px.
    /// </summary>
    protected static int SMOOTHING = 10;

    protected float[] xDeltas = new float[SMOOTHING];

    protected float[] yDeltas = new float[SMOOTHING];

    /// <summary>
    /// A value of zero means no axis is mapped, and processController then skips that axis.
    /// </summary>
    public InputHandler.ControllerInput controlAxisX;

    public InputHandler.ControllerInput controlAxisY;

    protected int layerMask;

    /// <summary>
    /// Set by LateUpdate while more than one finger reported movement in a frame.
    /// </summary>
    public bool isMultiTouch { get; set; }

    public SimpleText labelLookAt;

    protected Vector2 posLookLabel = new Vector2(0.5f, 0.1f);

    protected GameObject skyCameraObject;

    protected Transform tSky;

    public static string SKY_CAMERA = "SkyCamera";

    protected float screenXMin;

    protected float screenXMax;

    protected float screenYMin;

    protected float screenYMax;

    protected Transform tPlayer;

    /// <summary>
    /// Camera pitch in degrees, clamped to -45..40 by updateLook.
    /// </summary>
    public float angleUp;

    /// <summary>
    /// Player yaw in degrees; never wrapped or clamped here.
    /// </summary>
    public float angleY;

    protected float lastTurnSpeed;

    protected Vector2 targetAngles;

    protected Vector2 currentAngleUp;

    /// <summary>
    /// Target rotations built by updateLook and approached by LateUpdate: yaw for the player, pitch
    /// for the camera control.
    /// </summary>
    protected Quaternion qPlayerTarget;

    protected Quaternion qCamTarget;

    protected Transform tCamControl;

    protected Transform tCamMain;

    protected float tmp;

    protected float tmp2;

    protected float lastLookUpSpeed;

    /// <summary>
    /// Horizontal input summed while the player has a target; at 3% of screen width it breaks the
    /// target lock.
    /// </summary>
    protected float accumulateSwipeTurn;

    protected Ray ray = new Ray(Vector3.zero, Vector3.forward);

    protected RaycastHit hitInfo;

    protected GameObject objLookAt;

    /// <summary>
    /// Count of processActiveContinued calls since the last LateUpdate, which reads it and resets
    /// it to zero.
    /// </summary>
    protected int touchCount;

    /// <summary>
    /// Smoothed world point the grabbed object is pulled toward.
    /// </summary>
    protected Vector3 currentDragTarget;

    /// <summary>
    /// Indexes of the first two activated fingers found by handleMultiTouch, -1 when absent.
    /// </summary>
    protected int activeFinger1;

    protected int activeFinger2;

    protected Vector2 scratchDiff1;

    protected Vector2 scratchDiff2;

    protected float scratchDistance1;

    protected float scratchDistance2;

    /// <summary>
    /// Indexed by fingerId, so every touch handler needs a fingerId below MAX_TOUCHES; Awake fills
    /// each slot.
    /// </summary>
    protected SwipeTouchInfo[] swipeTouchInfo = new SwipeTouchInfo[InputHandler.MAX_TOUCHES];

    public GrabInfo grabInfo = new GrabInfo();

    /// <summary>
    /// Components cached from objLookAt by lookAtObject so updateLookIcon can choose icons without
    /// lookups.
    /// </summary>
    protected LootContainer lootContainer;

    protected LootChest lootChest;

    protected LootWorld lootWorld;

    protected WorldDoorway worldDoorway;

    protected ZoneConnection zoneConnection;

    protected Gate gateLook;

    protected GameActor actorLook;

    /// <summary>
    /// Creates every touch record up front so the touch handlers can index them without null
    /// checks.
    /// </summary>
    private void Awake()
    {
        for (int i = 0; i < InputHandler.MAX_TOUCHES; i++)
        {
            swipeTouchInfo[i] = new SwipeTouchInfo();
        }
    }

    /// <summary>
    /// Converts the relative touch area to pixels, registers with the GUI, and caches the player
    /// and camera transforms with their starting rotations.
    /// </summary>
    public override void init()
    {
        guiLayer = -10;
        screenXMin = minRelX * (float)Screen.width;
        screenXMax = maxRelX * (float)Screen.width;
        screenYMin = minRelY * (float)Screen.height;
        screenYMax = maxRelY * (float)Screen.height;
        SimpleGUI.instance.addElement(this, true);
        // The player is found by name; if it is absent, reading its transform on the next line
        // fails.
        target = GameObject.Find("Player");
        tPlayer = target.transform;
        qPlayerTarget = tPlayer.rotation;
        qCamTarget = Quaternion.identity;
        angleY = tPlayer.eulerAngles.y;
        tCamControl = GameActorPlayer.instance.getCamControlTransform();
        tCamMain = Camera.main.transform;
        for (int i = 0; i < lookLayers.Length; i++)
        {
            // Sets one bit per layer, e.g. layer 8 gives bit 256.
            layerMask |= 1 << (lookLayers[i] & 0x1F);
        }
        if (labelLookAt != null)
        {
            labelLookAt.setTextAnchor(TextAnchor.MiddleCenter);
        }
    }

    /// <summary>
    /// On each scene load the look state is cleared and the sky camera is looked up again, since
    /// transforms from the previous scene are gone.
    /// </summary>
    private void OnLevelWasLoaded(int level)
    {
        clearLook();
        skyCameraObject = GameObject.Find(SKY_CAMERA);
        if (skyCameraObject != null)
        {
            tSky = skyCameraObject.transform;
            // With a sky camera the main camera clears only depth, leaving the colour buffer to
            // what was drawn before it; without one it clears to a solid colour.
            Camera.main.clearFlags = CameraClearFlags.Depth;
        }
        else
        {
            tSky = null;
            Camera.main.clearFlags = CameraClearFlags.Color;
        }
    }

    /// <summary>
    /// New zeroed arrays, so averages restart from rest instead of carrying motion from a previous
    /// swipe.
    /// </summary>
    public void resetInputDeltas()
    {
        xDeltas = new float[SMOOTHING];
        yDeltas = new float[SMOOTHING];
    }

    /// <summary>
    /// Clears every finger's activated flag, which leaves handleMultiTouch with no active fingers
    /// until new touches start.
    /// </summary>
    public void resetSwipeTouches()
    {
        for (int i = 0; i < InputHandler.MAX_TOUCHES; i++)
        {
            swipeTouchInfo[i].isActivated = false;
        }
    }

    /// <summary>
    /// Makes each finger's current position its new start, so later displacements are measured from
    /// here.
    /// </summary>
    public void resetSwipeTouchPositions()
    {
        for (int i = 0; i < InputHandler.MAX_TOUCHES; i++)
        {
            swipeTouchInfo[i].posActivateStart = swipeTouchInfo[i].posCurrent;
        }
    }

    /// <summary>
    /// Controller look: horizontal is smoothed over the ring buffer, vertical uses the raw axis,
    /// and both are scaled per second by deltaTime.
    /// </summary>
    public override void processController()
    {
        if (xDeltas == null)
        {
            resetInputDeltas();
        }
        if (controlAxisX != 0)
        {
            // Example: axis held at 1.0 for all 10 slots with sensitivity 30 on a non-MogaPro pad
            // gives 10 / 10 * 90 = 90 degrees per second, about 1.44 degrees at 60 fps.
            xDeltas[iteration % SMOOTHING] = InputHandler.instance.mapControllerInput[controlAxisX].getAxis();
            xaggregate = 0f;
            // While knocked down the sample is still stored, but the yaw does not change.
            if (!GameActorPlayer.instance.isKnockedDown())
            {
                xaggregate = 0f;
                foreach (float x in xDeltas)
                {
                    xaggregate += x;
                }
                if (InputHandler.controllerType == InputHandler.InputControllerType.MogaPro)
                {
                    xaggregate = xaggregate / (float)SMOOTHING * (sensitivity * 10f);
                }
                else
                {
                    xaggregate = xaggregate / (float)SMOOTHING * (sensitivity * 3f);
                }
                xaggregate *= Time.deltaTime;
                angleY += xaggregate;
                // Turning while locked on a target builds up accumulateSwipeTurn; at axis 1.0 it
                // adds 5 per frame, so a 1280 wide screen (threshold 38.4) breaks the lock after 8
                // frames.
                if (Mathf.Abs(InputHandler.instance.mapControllerInput[controlAxisX].getAxis()) > 0f)
                {
                    if (GameActorPlayer.instance.actorTarget != null)
                    {
                        accumulateSwipeTurn += InputHandler.instance.mapControllerInput[controlAxisX].getAxis() * 5f;
                        if (Mathf.Abs(accumulateSwipeTurn) >= (float)Screen.width * 0.03f)
                        {
                            GameActorPlayer.instance.clearTarget();
                            // Restarts the yaw from the player's actual facing so the free turn
                            // carries on from where the lock left it.
                            angleY = GameActorPlayer.instance.myTransform.eulerAngles.y;
                        }
                    }
                    else
                    {
                        accumulateSwipeTurn = 0f;
                    }
                }
            }
        }
        yaggregate = 0f;
        if (controlAxisY != 0)
        {
            if (InputHandler.controllerType == InputHandler.InputControllerType.MogaPro)
            {
                yaggregate = InputHandler.instance.mapControllerInput[controlAxisY].getAxis() * (sensitivity * 10f);
            }
            else
            {
                yaggregate = InputHandler.instance.mapControllerInput[controlAxisY].getAxis() * (sensitivity * 3f);
            }
            yaggregate *= Time.deltaTime;
            // With invert on, controller pitch is subtracted; processActiveContinued uses the
            // opposite sign for touch.
            if (MyGameMgr.optionInvertY)
            {
                angleUp -= yaggregate;
            }
            else
            {
                angleUp += yaggregate;
            }
        }
        // Moves to the next ring slot before the angles become target rotations.
        iteration++;
        updateLook();
    }

    /// <summary>
    /// Mouse look: Mouse X is smoothed like the controller path, Mouse Y is used raw and ignores
    /// the invert option.
    /// </summary>
    public override void processMouseAndKey()
    {
        if (xDeltas == null)
        {
            resetInputDeltas();
        }
        xDeltas[iteration % SMOOTHING] = Input.GetAxis("Mouse X");
        xaggregate = 0f;
        if (!GameActorPlayer.instance.isKnockedDown())
        {
            xaggregate = 0f;
            foreach (float x in xDeltas)
            {
                xaggregate += x;
            }
            xaggregate = xaggregate / (float)SMOOTHING * sensitivity;
            xaggregate *= Time.deltaTime;
            angleY += xaggregate;
        }
        yaggregate = 0f;
        yaggregate = Input.GetAxis("Mouse Y") * sensitivity;
        yaggregate *= Time.deltaTime;
        angleUp += yaggregate;
        iteration++;
        updateLook();
    }

    /// <summary>
    /// A new touch records its start point and clears both buffers so the swipe starts without
    /// earlier motion.
    /// </summary>
    public override bool processActivated(Vector2 pos, int fingerId)
    {
        swipeTouchInfo[fingerId].posActivateStart = pos;
        swipeTouchInfo[fingerId].isActivated = true;
        resetInputDeltas();
        return true;
    }

    /// <summary>
    /// Runs per finger per frame while a touch moves; it feeds smoothing, the long-press grab and
    /// target break-away, then rebuilds the targets.
    /// </summary>
    public override bool processActiveContinued(Vector2 pos, Vector2 posDelta, int fingerId)
    {
        touchCount++;
        swipeTouchInfo[fingerId].posCurrent = pos;
        // Only the first moving finger in a frame feeds its delta; each later one writes zeros
        // into the next slot, so two fingers dilute the turn instead of doubling it.
        if (touchCount < 2)
        {
            yDeltas[iteration % SMOOTHING] = posDelta.y;
            xDeltas[iteration % SMOOTHING] = posDelta.x;
        }
        else
        {
            yDeltas[iteration % SMOOTHING] = 0f;
            xDeltas[iteration % SMOOTHING] = 0f;
        }
        iteration++;
        // Long-press grab: the finger must stay over the looked-at physics object for more than
        // one second, with the hit found within 10 units.
        if (grabInfo.objGrabbed == null)
        {
            if (objLookAt != null)
            {
                if (objLookAt.layer == MyGameMgr.LAYER_WORLD_PHYSICS)
                {
                    ray = tCamMain.camera.ScreenPointToRay(new Vector3(pos.x, pos.y, tCamMain.camera.nearClipPlane));
                    if (objLookAt.collider.Raycast(ray, out hitInfo, 10f))
                    {
                        // A value of zero or below means no press is being timed; any miss below
                        // resets it to -1.
                        if (grabInfo.timeGrabStart <= 0f)
                        {
                            grabInfo.timeGrabStart = Time.time;
                        }
                        if (Time.time - grabInfo.timeGrabStart > 1f)
                        {
                            print("grabbed object: " + hitInfo.collider.gameObject.name);
                            grabInfo.grab(objLookAt);
                            grabInfo.fingerId = fingerId;
                            // The hit distance is kept so handleDragObject holds the object at
                            // about the same depth.
                            grabInfo.grabDistance = hitInfo.distance;
                            currentDragTarget = objLookAt.transform.position;
                        }
                    }
                    else
                    {
                        grabInfo.timeGrabStart = -1f;
                    }
                }
                else
                {
                    grabInfo.timeGrabStart = -1f;
                }
            }
            else
            {
                grabInfo.timeGrabStart = -1f;
            }
        }
        else if (grabInfo.fingerId == fingerId)
        {
            grabInfo.lastFingerPos = pos;
        }
        if (!GameActorPlayer.instance.isKnockedDown())
        {
            xaggregate = 0f;
            foreach (float x in xDeltas)
            {
                xaggregate += x;
            }
            xaggregate = xaggregate / (float)SMOOTHING * sensitivity;
            xaggregate *= Time.deltaTime;
            angleY += xaggregate;
        }
        // Uses the raw pixel delta, so on a 1280 wide screen about 38 px of sideways swipe breaks
        // the target lock.
        if (Mathf.Abs(posDelta.x) > 0f)
        {
            if (GameActorPlayer.instance.actorTarget != null)
            {
                accumulateSwipeTurn += posDelta.x;
                if (Mathf.Abs(accumulateSwipeTurn) >= (float)Screen.width * 0.03f)
                {
                    GameActorPlayer.instance.clearTarget();
                    angleY = GameActorPlayer.instance.myTransform.eulerAngles.y;
                }
            }
            else
            {
                accumulateSwipeTurn = 0f;
            }
        }
        yaggregate = 0f;
        foreach (float y in yDeltas)
        {
            yaggregate += y;
        }
        // Example: yDeltas summing 100 px with sensitivity 30 gives 300 per second, 4.8 at 60 fps,
        // then 1.2 degrees after the quarter factor below.
        yaggregate = yaggregate / (float)SMOOTHING * sensitivity;
        yaggregate *= Time.deltaTime;
        if (MyGameMgr.optionInvertY)
        {
            angleUp += yaggregate * 0.25f;
        }
        else
        {
            angleUp -= yaggregate * 0.25f;
        }
        updateLook();
        return true;
    }

    /// <summary>
    /// Only clamps the angles and builds the target rotations; LateUpdate moves the transforms.
    /// </summary>
    protected void updateLook()
    {
        angleUp = Mathf.Clamp(angleUp, -45f, 40f);
        // While swimming, negative pitch is cut to zero.
        if (GameActorPlayer.instance.isSwimming && angleUp < 0f)
        {
            angleUp = 0f;
        }
        qPlayerTarget = Quaternion.Euler(0f, angleY, 0f);
        qCamTarget = Quaternion.Euler(angleUp, 0f, 0f);
    }

    /// <summary>
    /// Passes the auto-aim option as force: with auto-aim on it turns even while riding, and with
    /// it off the check in the other overload returns at once.
    /// </summary>
    public void setLookAngleTarget(Vector3 pos)
    {
        setLookAngleTarget(pos, MyGameMgr.optionAutoAim);
    }

    /// <summary>
    /// Turns the yaw target toward a world point; force skips the riding and auto-aim checks.
    /// </summary>
    public void setLookAngleTarget(Vector3 pos, bool force)
    {
        if (!force)
        {
            if (GameActorPlayer.instance.isRiding)
            {
                return;
            }
            if (!MyGameMgr.optionAutoAim)
            {
                return;
            }
        }
        Vector3 vector = pos;
        // Levels the point to camera height and keeps only the yaw, so aiming never tilts the
        // player.
        vector.y = tCamMain.position.y;
        qPlayerTarget = Quaternion.LookRotation(vector - tCamControl.position);
        qPlayerTarget = Quaternion.Euler(0f, qPlayerTarget.eulerAngles.y, 0f);
        angleY = qPlayerTarget.eulerAngles.y;
    }

    /// <summary>
    /// Resets pitch to level and applies it to the camera control at once instead of easing; the
    /// player yaw is still eased by LateUpdate.
    /// </summary>
    public void setInitialCameraPosition(bool autoMoveCamPos)
    {
        angleY = tPlayer.eulerAngles.y;
        lastTurnSpeed = 0f;
        angleUp = 0f;
        qPlayerTarget = Quaternion.Euler(0f, angleY, 0f);
        qCamTarget = Quaternion.Euler(angleUp, 0f, 0f);
        tCamControl.localRotation = qCamTarget;
        if (autoMoveCamPos)
        {
            // Optionally snaps the main camera onto the control transform so there is no visible
            // catch-up.
            tCamMain.position = tCamControl.position;
            tCamMain.rotation = tCamControl.rotation;
        }
    }

    /// <summary>
    /// Adds to the yaw target directly; the pitch target is left as it is.
    /// </summary>
    public void modifyLookAngle(float deltaY)
    {
        angleY += deltaY;
        qPlayerTarget = Quaternion.Euler(0f, angleY, 0f);
    }

    /// <summary>
    /// Per-frame driver: resolves multi-touch state from touchCount, eases the rotations, applies
    /// any drag and picks the object being looked at.
    /// </summary>
    private void LateUpdate()
    {
        // On entering multi-touch, auto-move stops and the magic action is pressed; leaving
        // multi-touch releases it, so press and release come in pairs.
        if (touchCount > 1)
        {
            if (!isMultiTouch)
            {
                yaggregate = 0f;
                GameActorPlayer.instance.clearAutoMove();
                GameActorPlayer.instance.onActionMagic(SimpleButton.ButtonState.BTN_ACTIVATED);
            }
            isMultiTouch = true;
        }
        else
        {
            if (isMultiTouch)
            {
                GameActorPlayer.instance.onActionMagic(SimpleButton.ButtonState.BTN_DEACTIVATED);
            }
            isMultiTouch = false;
        }
        // Resets the count so the next frame's touch calls start at zero.
        touchCount = 0;
        if (isMultiTouch)
        {
            handleMultiTouch();
        }
        if (objLookAt == null && labelLookAt.isEnabled)
        {
            clearLook();
        }
        // Easing factor 10 * deltaTime, about 0.17 at 60 fps, closes roughly a sixth of the
        // remaining angle each frame.
        tPlayer.rotation = Quaternion.Slerp(tPlayer.rotation, qPlayerTarget, 10f * Time.deltaTime);
        tCamControl.localRotation = Quaternion.Slerp(tCamControl.localRotation, qCamTarget, 10f * Time.deltaTime);
        CameraMgr.instance.cameraMode.update(qCamTarget);
        if (tSky != null)
        {
            // The sky camera copies the main camera's rotation so the sky turns with the view.
            tSky.rotation = tCamMain.rotation;
        }
        if (grabInfo.objGrabbed != null)
        {
            handleDragObject(grabInfo.lastFingerPos, grabInfo.objGrabbed);
        }
        if (isEnabled)
        {
            // A combat target takes priority; otherwise the camera's forward ray, up to 10 units
            // on layerMask, must hit within lookRange of the player.
            if (GameActorPlayer.instance.actorTarget != null)
            {
                lookAtObject(GameActorPlayer.instance.actorTarget.gameObject);
            }
            else if (Physics.Raycast(tCamMain.position, tCamMain.forward, out hitInfo, 10f, layerMask))
            {
                if (Vector3.Distance(hitInfo.point, GameActorPlayer.instance.myTransform.position) <= lookRange)
                {
                    lookAtObject(hitInfo.collider.gameObject);
                }
                else
                {
                    clearLook();
                }
            }
            else
            {
                clearLook();
            }
        }
        else
        {
            clearLook();
        }
    }

    /// <summary>
    /// Pulls the grabbed object toward a point on the finger's ray one unit beyond the grab
    /// distance, through its rigidbody velocity rather than its position.
    /// </summary>
    protected void handleDragObject(Vector2 pos, GameObject obj)
    {
        ray = tCamMain.camera.ScreenPointToRay(new Vector3(pos.x, pos.y, tCamMain.camera.nearClipPlane));
        Vector3 vector = ray.origin + ray.direction * (grabInfo.grabDistance + 1f);
        // Two layers of easing, the target at 3 * deltaTime and the velocity at 10 * deltaTime,
        // keep the object from jumping to the finger.
        currentDragTarget = Vector3.Lerp(currentDragTarget, vector, 3f * Time.deltaTime);
        Vector3 b = currentDragTarget - obj.transform.position;
        obj.rigidbody.velocity = Vector3.Lerp(obj.rigidbody.velocity, b, 10f * Time.deltaTime);
        if (GameActorPlayer.instance.isInCombat())
        {
            // Entering combat releases the grab without the drop call that processDeactivated
            // makes.
            grabInfo.clear();
        }
    }

    /// <summary>
    /// Compares how the first two activated fingers moved since their start points; dot products of
    /// pixel offsets tell a two-finger drag from a pinch.
    /// </summary>
    protected void handleMultiTouch()
    {
        activeFinger1 = -1;
        activeFinger2 = -1;
        for (int i = 0; i < InputHandler.MAX_TOUCHES; i++)
        {
            if (swipeTouchInfo[i].isActivated)
            {
                if (activeFinger1 < 0)
                {
                    activeFinger1 = i;
                }
                else if (activeFinger2 < 0)
                {
                    activeFinger2 = i;
                }
            }
        }
        if (activeFinger1 > -1 && activeFinger2 > -1)
        {
            scratchDiff1 = swipeTouchInfo[activeFinger1].posCurrent - swipeTouchInfo[activeFinger1].posActivateStart;
            scratchDiff2 = swipeTouchInfo[activeFinger2].posCurrent - swipeTouchInfo[activeFinger2].posActivateStart;
            // Fingers moving together: once the first has moved over 2% of screen height (21.6 px
            // at 1080) the starts are rebased, so this check only looks at recent motion.
            if (Vector2.Dot(scratchDiff1, scratchDiff2) > 0.5f)
            {
                if (scratchDiff1.magnitude > (float)Screen.height * 0.02f)
                {
                    resetSwipeTouchPositions();
                }
            }
            else if (Vector2.Dot(scratchDiff1, scratchDiff2) < -0.5f)
            {
                scratchDistance1 = Vector2.Distance(swipeTouchInfo[activeFinger1].posActivateStart, swipeTouchInfo[activeFinger2].posActivateStart);
                scratchDistance2 = Vector2.Distance(swipeTouchInfo[activeFinger1].posCurrent, swipeTouchInfo[activeFinger2].posCurrent);
                if (scratchDistance1 > scratchDistance2)
                {
                    if (scratchDiff1.magnitude + scratchDiff2.magnitude > (float)Screen.height * 0.05f && CameraMgr.instance.cameraModeId != CameraMgr.Mode.Third)
                    {
                        // Pinch in outside Third camera mode clears all finger activations, which
                        // ends the gesture until new touches start; a spread does the same outside
                        // First mode.
                        resetSwipeTouches();
                    }
                }
                else if (scratchDiff1.magnitude + scratchDiff2.magnitude > (float)Screen.height * 0.05f && CameraMgr.instance.cameraModeId != CameraMgr.Mode.First)
                {
                    resetSwipeTouches();
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the label and component cache only when the object changes, so calling it every
    /// frame with the same object costs nothing more.
    /// </summary>
    protected void lookAtObject(GameObject obj)
    {
        if (objLookAt == null)
        {
            objLookAt = obj;
            labelLookAt.setText(getLookLabelText());
            labelLookAt.setPositionGuiRelative(posLookLabel);
            labelLookAt.show(true);
            lootContainer = objLookAt.GetComponent<LootContainer>();
            lootChest = objLookAt.GetComponent<LootChest>();
            lootWorld = objLookAt.GetComponent<LootWorld>();
            worldDoorway = objLookAt.GetComponent<WorldDoorway>();
            zoneConnection = objLookAt.GetComponent<ZoneConnection>();
            actorLook = objLookAt.GetComponent<GameActor>();
            gateLook = objLookAt.GetComponent<Gate>();
            updateLookIcon();
        }
        else if (objLookAt != obj)
        {
            objLookAt = obj;
            labelLookAt.setText(getLookLabelText());
            labelLookAt.setPositionGuiRelative(posLookLabel);
            labelLookAt.show(true);
            lootContainer = objLookAt.GetComponent<LootContainer>();
            lootChest = objLookAt.GetComponent<LootChest>();
            lootWorld = objLookAt.GetComponent<LootWorld>();
            worldDoorway = objLookAt.GetComponent<WorldDoorway>();
            zoneConnection = objLookAt.GetComponent<ZoneConnection>();
            actorLook = objLookAt.GetComponent<GameActor>();
            gateLook = objLookAt.GetComponent<Gate>();
            updateLookIcon();
        }
    }

    /// <summary>
    /// Chooses the reticule texture and button icon from the cached components, checked in a fixed
    /// priority order starting with loot containers.
    /// </summary>
    public void updateLookIcon()
    {
        if (lootContainer != null)
        {
            GuiReticule.instance.setTexture(GuiReticule.TEX_HAND);
            BtnActivate.instance.setIcon(BtnActivate.ICON_HAND);
        }
        else if (lootChest != null)
        {
            // A red hand marks chest items counted as stolen, world loot being stolen, and a
            // friendly actor while the player sneaks.
            if (lootChest.itemsTakenAreStolen)
            {
                GuiReticule.instance.setTexture(GuiReticule.TEX_HAND_RED);
                BtnActivate.instance.setIcon(BtnActivate.ICON_HAND);
            }
            else
            {
                GuiReticule.instance.setTexture(GuiReticule.TEX_HAND);
                BtnActivate.instance.setIcon(BtnActivate.ICON_HAND);
            }
        }
        else if (lootWorld != null)
        {
            if (lootWorld.isStealing)
            {
                GuiReticule.instance.setTexture(GuiReticule.TEX_HAND_RED);
                BtnActivate.instance.setIcon(BtnActivate.ICON_HAND);
            }
            else
            {
                GuiReticule.instance.setTexture(GuiReticule.TEX_HAND);
                BtnActivate.instance.setIcon(BtnActivate.ICON_HAND);
            }
        }
        else if (worldDoorway != null)
        {
            GuiReticule.instance.setTexture(GuiReticule.TEX_HAND);
            BtnActivate.instance.setIcon(BtnActivate.ICON_HAND);
        }
        else if (zoneConnection != null)
        {
            GuiReticule.instance.setTexture(GuiReticule.TEX_HAND);
            BtnActivate.instance.setIcon(BtnActivate.ICON_HAND);
        }
        else if (actorLook != null)
        {
            // A friendly actor shows the talk icon; any other actor shows the normal reticule and
            // an empty button.
            if (actorLook.gameObject.layer == MyGameMgr.LAYER_FRIENDLY)
            {
                if (GameActorPlayer.instance.isSneaking)
                {
                    GuiReticule.instance.setTexture(GuiReticule.TEX_HAND_RED);
                    BtnActivate.instance.setIcon(BtnActivate.ICON_HAND);
                }
                else
                {
                    GuiReticule.instance.setTexture(GuiReticule.TEX_TALK);
                    BtnActivate.instance.setIcon(BtnActivate.ICON_TALK);
                }
            }
            else
            {
                GuiReticule.instance.setTexture(GuiReticule.TEX_NORMAL);
                BtnActivate.instance.setIcon(BtnActivate.ICON_EMPTY);
            }
        }
        else if (gateLook != null)
        {
            GuiReticule.instance.setTexture(GuiReticule.TEX_HAND);
            BtnActivate.instance.setIcon(BtnActivate.ICON_HAND);
        }
        else
        {
            GuiReticule.instance.setTexture(GuiReticule.TEX_NORMAL);
            BtnActivate.instance.setIcon(BtnActivate.ICON_EMPTY);
        }
    }

    /// <summary>
    /// Forgets the look target and its components and resets the UI; each UI reference is checked
    /// first so this can run when the label or singletons are absent.
    /// </summary>
    public void clearLook()
    {
        objLookAt = null;
        lootContainer = null;
        lootChest = null;
        lootWorld = null;
        worldDoorway = null;
        zoneConnection = null;
        actorLook = null;
        if (labelLookAt != null && labelLookAt.isEnabled)
        {
            labelLookAt.setText(string.Empty);
            labelLookAt.hide(true);
        }
        if (GuiReticule.instance != null)
        {
            GuiReticule.instance.setTexture(GuiReticule.TEX_NORMAL);
        }
        if (BtnActivate.instance != null)
        {
            BtnActivate.instance.setIcon(BtnActivate.ICON_EMPTY);
        }
    }

    /// <summary>
    /// The object's name, with a KeyLock description on a second line when one is attached.
    /// </summary>
    protected string getLookLabelText()
    {
        if (objLookAt == null)
        {
            return string.Empty;
        }
        string text = objLookAt.name;
        KeyLock component = objLookAt.GetComponent<KeyLock>();
        if (component != null)
        {
            text = text + "\n" + component.getDesc();
        }
        return text;
    }

    /// <summary>
    /// Touches count only inside the pixel rectangle from init, edges included; in controller mode
    /// nothing is in bounds.
    /// </summary>
    public override bool isInBounds(Vector2 pos, int fingerId)
    {
        if (InputHandler.inputMode == InputHandler.InputMode.CONTROLLER)
        {
            return false;
        }
        if (pos.x < screenXMin)
        {
            return false;
        }
        if (pos.x > screenXMax)
        {
            return false;
        }
        if (pos.y < screenYMin)
        {
            return false;
        }
        if (pos.y > screenYMax)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Lifting the finger that holds an object drops it into the world before the grab record is
    /// cleared.
    /// </summary>
    public override bool processDeactivated(Vector2 pos, int fingerId)
    {
        swipeTouchInfo[fingerId].posCurrent = pos;
        swipeTouchInfo[fingerId].isActivated = false;
        if (grabInfo.objGrabbed != null && grabInfo.fingerId == fingerId)
        {
            MyGameMgr.dropWorld(grabInfo.objGrabbed);
            grabInfo.clear();
        }
        return true;
    }

    /// <summary>
    /// Marks the finger inactive like processDeactivated but returns false and leaves any grab
    /// alone.
    /// </summary>
    public override bool processReleased(Vector2 pos, int fingerId)
    {
        swipeTouchInfo[fingerId].posCurrent = pos;
        swipeTouchInfo[fingerId].isActivated = false;
        return false;
    }

    /// <summary>
    /// A tap casts a ray up to 50 units on layerMask; activatable and physics objects react only
    /// when they are the current look target, friendlies within activateRange, enemies within
    /// targetEnemyRange.
    /// </summary>
    public override bool processSingleTap(Vector2 pos, int fingerId)
    {
        ray = tCamMain.camera.ScreenPointToRay(new Vector3(pos.x, pos.y, tCamMain.camera.nearClipPlane));
        if (Physics.Raycast(ray, out hitInfo, 50f, layerMask))
        {
            print("touched object: " + hitInfo.collider.gameObject.name);
            if (hitInfo.collider.gameObject.layer == MyGameMgr.LAYER_ACTIVATABLE || hitInfo.collider.gameObject.layer == MyGameMgr.LAYER_WORLD_PHYSICS)
            {
                if (objLookAt == hitInfo.collider.gameObject)
                {
                    hitInfo.collider.gameObject.SendMessage(MSG_ACTIVATE, SendMessageOptions.DontRequireReceiver);
                }
            }
            else if (hitInfo.collider.gameObject.layer == MyGameMgr.LAYER_FRIENDLY || hitInfo.collider.gameObject.layer == MyGameMgr.LAYER_ACTIVATABLE || hitInfo.collider.gameObject.layer == MyGameMgr.LAYER_WORLD_PHYSICS)
            {
                if (Vector3.Distance(hitInfo.point, GameActorPlayer.instance.myTransform.position) < activateRange)
                {
                    hitInfo.collider.gameObject.SendMessage(MSG_ACTIVATE, SendMessageOptions.DontRequireReceiver);
                }
            }
            else if (hitInfo.collider.gameObject.layer == MyGameMgr.LAYER_ENEMY && Vector3.Distance(hitInfo.point, GameActorPlayer.instance.myTransform.position) < targetEnemyRange)
            {
                hitInfo.collider.gameObject.SendMessage(MSG_ACTIVATE, SendMessageOptions.DontRequireReceiver);
            }
        }

        return false;
    }

    /// <summary>
    /// Double tap toggles auto-run forward when the option is on; it returns true whether or not
    /// the option is on.
    /// </summary>
    public override bool processDoubleTap(Vector2 pos, int fingerId)
    {
        if (!MyGameMgr.optionAutoRun)
        {
            return true;
        }
        if (GameActorPlayer.instance.autoMove)
        {
            GameActorPlayer.instance.clearAutoMove();
        }
        else
        {
            GameActorPlayer.instance.processAutoMove(Vector2.up);
        }
        return true;
    }

    /// <summary>
    /// Activates whatever the look ray currently rests on, and does nothing when nothing is looked
    /// at.
    /// </summary>
    public void activateLookTarget()
    {
        if (objLookAt != null)
        {
            objLookAt.SendMessage(MSG_ACTIVATE, SendMessageOptions.DontRequireReceiver);
        }
    }
}
