/*
 * Turns each frame's platform input into calls on delegates that the rest of the game registers.
 * The static init picks a mode from the platform and switches to controller mode when a joystick
 * or Moga controller is found. The constructor reads that mode, so init should run before an
 * InputHandler is built. onUpdate then runs one branch per mode: real touches, mouse clicks faked
 * as touches, controller polling, or mouse-and-key forwarding. In controller mode, a table from
 * each logical ControllerInput to a per-layout ControllerInputInfo maps it to a Unity input name,
 * and a layout's static initializeInput must fill its name table before its instances are
 * initialized.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/* Touch events should be sent in this order:
 * 
 * Any joystick states
 * Any Button states
 */
// http://docs.unity3d.com/ScriptReference/Input.html
// http://docs.unity3d.com/Manual/OSXGettingStarted.html
public class InputHandler {
	/// <summary>
	/// Picks which branch of onUpdate runs each frame; NONE matches no branch, so onUpdate then
	/// only clears the consumed flags.
	/// </summary>
	public enum InputMode {
		MOUSE_AND_KEY=0,
		TOUCH=1, // for mobile devices
		TOUCH_SIMULATE=2,
		CONTROLLER=3,
		NONE=4,
	}

	/// <summary>
	/// Holds TOUCH until init overwrites it; init leaves it unchanged on platforms it does not
	/// list.
	/// </summary>
	public static InputMode inputMode = InputMode.TOUCH;

	/// <summary>
	/// Set by detectControllerType and used by initControllerInput to choose which
	/// ControllerInputInfo subclass backs every logical input.
	/// </summary>
	public enum InputControllerType {
		None=0,
		WindowsXBox=1,
		AndroidXBox=2,
		AndroidPS3=3,
		AndroidGeneric=4,
		ProjectShield=5,
		MogaPocket=6,
		MogaPro=7,
		OUYA=8,
		Gamestick=9,
	}

 	/// <summary>
 	/// None after detection means no known layout matched, which makes initControllerInput fall
 	/// back to the platform's own mode.
 	/// </summary>
 	public static InputControllerType controllerType;

	/*
	 * Defined for Xbox buttons. Values are translated in Android mode accordingly.
	 * "11 xbox style controls. 12 if you have a touchpad."
	 * Xbox controller is usually slightly different from the Wiimote.
	 * Guitar hero controllers are class dependent.
	 * Joycon Nintendo Switch
	 */
	public enum ControllerInput {
		/// <summary>
		/// None gets no entry in mapControllerInput, because the building loops start at LStickX.
		/// </summary>
		None=0,
		/// <summary>
		/// LStickX through RTrigger (values 1 to 8) are marked isAxis once the map is built; the
		/// higher values are read as buttons.
		/// </summary>
		LStickX=1,
		LStickY=2,
		RStickX=3,
		RStickY=4,
		DpadX=5, // digital pad. May set as axis, instead of buttons, as it is on some devices.
		DpadY=6, // digital pad. May set as axis, instead of buttons, as it is on some devices.
		LTrigger=7,
		RTrigger=8,
		LBumper=9,
		RBumper=10,
		BtnUp=11,		// y
		BtnDown=12,		// a
		BtnLeft=13,		// x
		BtnRight=14,	// b
		BtnBack=15,
		BtnStart=16,
		BtnLStick=17, // pressing in left stick
		BtnRStick=18, // pressing in right stick
		BtnOther1=19, // xbox guide
		BtnOther2=20, // xbox upload
		BtnOther3=21, // reserved buttons. Could be disconnect, power, etc.
		BtnOther4=22,
		BtnOther5=23,
		BtnOther6=24,
		BtnOther7=25,
		BtnOther8=26,
		/// <summary>
		/// Upper bound of the loop that fills mapControllerInput, so a value added after it would
		/// get no entry unless that bound moves.
		/// </summary>
		Touchpanel=27, // touchpad on some PS3 controllers.
	}

	/// <summary>
	/// Stays null until initControllerInput finds a known controller; the controller branch of
	/// onUpdate iterates it every frame.
	/// </summary>
	public Dictionary<ControllerInput, ControllerInputInfo> mapControllerInput;


	public enum TouchButtonSpecial {
		None,
		Home,
		Back,
	}

	/// <summary>
	/// Sizes evtConsumed when each instance is constructed, and clearConsumedFlags loops up to it,
	/// so it must not grow after an InputHandler exists.
	/// </summary>
	public static int MAX_TOUCHES = 32;
	/// <summary>
	/// Indexed by touch fingerId; cleared at the start of every onUpdate, so a consumed mark lasts
	/// one frame.
	/// </summary>
	protected bool[] evtConsumed = new bool[MAX_TOUCHES];

	/// <summary>
	/// Every handler receives every touch event, in the order the handlers were added.
	/// </summary>
	public List<ProcessTouchHandler> listTouchHandlers; // process handled at the end
	/// <summary>
	/// Called once before each touch event is passed to the handler list.
	/// </summary>
	public ResetEventBoundsCountHandler resetEventBoundsHandler;
	public ProcessControllerHandler processControllerHandler;
	public ProcessTouchButtonSpecialHandler processTouchSpecialHandler;
	public ProcessMouseAndKeyHandler processMouseAndKeyHandler;

	/// <summary>
	/// When false, init skips controller detection; initControllerInput clears it for a moment to
	/// force a non-controller mode.
	/// </summary>
	public static bool enableControllers = true;

	/// <summary>
	/// Mouse state for TOUCH_SIMULATE, kept across frames to turn held buttons into moving touches.
	/// </summary>
	protected bool mouseLeftDown;
	protected bool mouseRightDown;
	protected Vector2 lastPosMouse;
	protected Vector2 mouseLeftDownPos;
	protected float timeMouseDown;

	/// <summary>
	/// State for the on-screen keyboard, which showTouchKeyboard requests and onGuiUpdate opens and
	/// polls.
	/// </summary>
	protected string keyInput;
	protected bool needShow;
	protected string keyTextShow;
	protected TouchScreenKeyboard keyboard;
	protected KeyboardInputHandler keyboardHandler;

	/// <summary>
	/// Points to the most recently constructed InputHandler.
	/// </summary>
	public static InputHandler instance;


	public InputHandler() {
		instance = this;
		listTouchHandlers = new List<ProcessTouchHandler>();
		// Each delegate starts as doNothing, so onUpdate can call them without checking for null.
		processControllerHandler = doNothing;
		processMouseAndKeyHandler = doNothing;
		processTouchSpecialHandler = doNothing;
		resetEventBoundsHandler = doNothing;

		// The controller table is built only if init has already chosen CONTROLLER mode.
		if (inputMode==InputMode.CONTROLLER) {
			initControllerInput();
		}
	}


	/// <summary>
	/// Sets inputMode from the platform, with the editor checked first so it simulates touch, then
	/// switches to CONTROLLER if controllers are enabled and any joystick or a Moga Pro is
	/// reported.
	/// </summary>
	public static void init() {
		if( Application.isEditor ) {
			Debug.Log("App platform: "+Application.platform);
			inputMode=InputMode.TOUCH_SIMULATE;
		} else if (Application.platform==RuntimePlatform.IPhonePlayer) {
			inputMode = InputMode.TOUCH;
		} else if (Application.platform==RuntimePlatform.Android) {
			inputMode = InputMode.TOUCH;
		} else if (Application.platform==RuntimePlatform.WindowsPlayer) {
			inputMode=InputMode.MOUSE_AND_KEY;
		} else if (Application.platform==RuntimePlatform.OSXPlayer) {
			inputMode = InputMode.MOUSE_AND_KEY;
		} else if (Application.platform==RuntimePlatform.LinuxPlayer) {
			inputMode = InputMode.MOUSE_AND_KEY;
		}


		if (enableControllers) {
			// Any joystick entry counts here, even one with an empty name.
			if (Input.GetJoystickNames().Length>0 || detectMogaController()) {
				inputMode = InputMode.CONTROLLER;
			}
		}
	
		MonoBehaviour.print("Input mode: "+inputMode.ToString());
	}


	protected void doNothing() {
	}



	protected int touchCount;
	protected Touch touch;

	public void clearConsumedFlags(){
		for(int i=0;i<MAX_TOUCHES;i++) {
			evtConsumed[i]=false;
		}
	}
	/// <summary>
	/// Finger ids at or above MAX_TOUCHES are ignored rather than stored.
	/// </summary>
	public void consume(int fingerId) {
		if (fingerId<MAX_TOUCHES) {
			evtConsumed[fingerId] = true;
		}
	}
	/// <summary>
	/// Reports only consume calls made since the last onUpdate cleared the flags; an earlier touch
	/// handler can mark a finger that later handlers then check here.
	/// </summary>
	public bool isEventConsumed(int fingerId) {
		return evtConsumed[fingerId];
	}

	
	/// <summary>
	/// Only records the request; onGuiUpdate opens the keyboard on its next call.
	/// </summary>
	public void showTouchKeyboard(KeyboardInputHandler keyboardHandler, string s) {
		// delays showing of keyboard, since otherwise it could be called within a tween and the keyboard
		// automatically show autocorrect/suggestions options
		needShow=true;
		keyTextShow = s;
		this.keyboardHandler=keyboardHandler;
	}

	/// <summary>
	/// Opens a pending keyboard, then copies its text each call; once the keyboard reports done,
	/// passes the final text to the stored handler once and drops the keyboard so later calls do
	/// nothing.
	/// </summary>
	public void onGuiUpdate() {
		if (needShow) {
			needShow=false;
			keyboard = TouchScreenKeyboard.Open(keyTextShow, TouchScreenKeyboardType.Default, false, false);
		}
		if (keyboard!=null) {
			keyInput = keyboard.text;
			if (keyboard.done) {
				keyboardHandler(keyInput);
				keyboard=null;
			}
		}
	}

	/// <summary>
	/// Runs once per frame and clears consumed flags before dispatch, so consumption never carries
	/// over to the next frame.
	/// </summary>
	public void onUpdate() {
		clearConsumedFlags();
		
		
		if (inputMode==InputMode.TOUCH) {
			
			touchCount = Input.touchCount;
			if (touchCount>0) {
				for(int i=0;i<touchCount;i++) {
					// For each touch, the bounds reset runs first, then all handlers in list
					// order, so one touch is fully handled before the next.
					touch = Input.GetTouch(i);
	
					// NOTE: reset even bounds count, should only be done if not consumed...
					// however, consumption is only in the ProcessTouchHandlers 
					resetEventBoundsHandler();
	
					foreach(ProcessTouchHandler p in listTouchHandlers) {
						p(touch.position, touch.phase, touch.fingerId, touch.tapCount, touch.deltaPosition);
					}
				}
			}
			// Runs once per frame after all touches, even when there are none.
			processTouchSpecialHandler();
			
			
		} else if (inputMode==InputMode.CONTROLLER) {
			/* Handle controller input 
			 */
			
			foreach(KeyValuePair<ControllerInput, ControllerInputInfo> pair in mapControllerInput) {
				// Clears every input's consumed flag, so getButtonDownConsume can return true once
				// per frame again.
				pair.Value.resetConsume();
			}


			processControllerHandler();
			
		} else if (inputMode==InputMode.TOUCH_SIMULATE) {

			// While the left button is held, sends a Moved event for finger 1 with the mouse
			// movement since the previous frame.
			if (mouseLeftDown) {
				Vector2 currPos = Input.mousePosition;
				Vector2 deltaPos = currPos - lastPosMouse;
				lastPosMouse = Input.mousePosition;
				
				// should not need to worry about TOUCH_SIMULATE for control settings, since the phone/tablet doesn't simulate
				// therefore, not calling processPlatformInput
				resetEventBoundsHandler();
				foreach(ProcessTouchHandler p in listTouchHandlers) {
					p(Input.mousePosition, TouchPhase.Moved, 1, 0, deltaPos);
				}
			}
			// A held right button reports fingers 1 and 2 at the same position with the same
			// delta; both share lastPosMouse with the left-button branch.
			if (mouseRightDown) {
				Vector2 currPos2 = Input.mousePosition;
				Vector2 deltaPos2 = currPos2 - lastPosMouse;
				lastPosMouse = Input.mousePosition;
				
				// should not need to worry about TOUCH_SIMULATE for control settings, since the phone/tablet doesn't simulate
				// therefore, not calling processPlatformInput
				resetEventBoundsHandler();
				foreach(ProcessTouchHandler p in listTouchHandlers) {
					p(Input.mousePosition, TouchPhase.Moved, 1, 0, deltaPos2);
					p(Input.mousePosition, TouchPhase.Moved, 2, 0, deltaPos2);
				}
			}
			// Only one button change is handled per frame, with left press first in the chain; the
			// drag branches above run first, so a release frame sends Moved before Ended.
			if (Input.GetMouseButtonDown(0)) {
				lastPosMouse = Input.mousePosition;
				mouseLeftDownPos = Input.mousePosition;
				mouseLeftDown=true;
				timeMouseDown = Time.realtimeSinceStartup;
				
				resetEventBoundsHandler();
				foreach(ProcessTouchHandler p in listTouchHandlers) {
					p(Input.mousePosition, TouchPhase.Began, 1, 0, Vector2.zero);
				}
			} else if (Input.GetMouseButtonUp(0)) {
				mouseLeftDown=false;
				
				int tapCount = 0;
				// A release counts as a tap if it follows the press by under 0.3 seconds and
				// within 5% of screen height: on a 1080-pixel screen, 0.2 s and 20 px gives
				// tapCount 1, while 0.4 s gives 0.
				if ((Time.realtimeSinceStartup-timeMouseDown < 0.3f) 
				    && Vector2.Distance(mouseLeftDownPos, Input.mousePosition) < Screen.height*0.05f) {
					tapCount=1;
				}
				
				resetEventBoundsHandler();
				foreach(ProcessTouchHandler p in listTouchHandlers) {
					p(Input.mousePosition, TouchPhase.Ended, 1, tapCount, Vector2.zero);
				}
				
			} else if (Input.GetMouseButtonDown(1)) {
				lastPosMouse = Input.mousePosition;
				mouseRightDown=true;
				
				resetEventBoundsHandler();
				foreach(ProcessTouchHandler p in listTouchHandlers) {
					p(Input.mousePosition, TouchPhase.Began, 1, 0, Vector2.zero);
					p(Input.mousePosition, TouchPhase.Began, 2, 0, Vector2.zero);
				}
				
			} else if (Input.GetMouseButtonUp(1)) {
				mouseRightDown=false;
				
				resetEventBoundsHandler();
				foreach(ProcessTouchHandler p in listTouchHandlers) {
					p(Input.mousePosition, TouchPhase.Ended, 1, 0, Vector2.zero);
					p(Input.mousePosition, TouchPhase.Ended, 2, 0, Vector2.zero);
				}
				
			} else if (Input.GetMouseButtonDown(2)) {
				
				resetEventBoundsHandler();
				foreach(ProcessTouchHandler p in listTouchHandlers) {
					p(Input.mousePosition, TouchPhase.Began, 1, 0, Vector2.zero);
					p(Input.mousePosition, TouchPhase.Ended, 1, 2, Vector2.zero);
				}
				
			}
			
			processTouchSpecialHandler();
			
		} else if (inputMode == InputMode.MOUSE_AND_KEY) {
			// NOTE: this is now for macs and pc
			processMouseAndKeyHandler();
		}
		
	}

	/*
	 * Android xbox: http://developer.android.com/resources/faq/commontasks.html#notification-action-button
	 * Xbox buttons: http://www.robotstop.com/Microsoft_Xbox_360_Wired_Controller-65.html
	 */
	protected void initControllerInput() {
		// Runs only once; a map that already exists is kept as it is.
		if (mapControllerInput==null) {
			detectControllerType();
			// Controllers are disabled during the nested init, so it picks the mode from the
			// platform alone; the flag is then restored and the map stays null.
			if (controllerType==InputControllerType.None) {
				// No known layout for this controller: use the platform's own input mode instead.
				bool prevEnable = enableControllers;
				enableControllers = false;
				init();
				enableControllers = prevEnable;
				return;
			}

			mapControllerInput = new Dictionary<ControllerInput, ControllerInputInfo>();
			// Steps through the enum values from LStickX to Touchpanel and creates one object per
			// logical input, each with its own consumed and timing state.
			for(ControllerInput i = ControllerInput.LStickX; i<=ControllerInput.Touchpanel; i++) {
				if (controllerType==InputControllerType.WindowsXBox) {
					mapControllerInput[i] = new ControllerInputWindowsXBox();
				} else if (controllerType==InputControllerType.AndroidXBox) {
					mapControllerInput[i] = new ControllerInputAndroidXBox();
				} else if (controllerType==InputControllerType.ProjectShield) {
					mapControllerInput[i] = new ControllerInputProjectShield();
				} else if (controllerType==InputControllerType.AndroidPS3) {
					mapControllerInput[i] = new ControllerInputAndroidPS3();
				} else if (controllerType==InputControllerType.OUYA) {
					mapControllerInput[i] = new ControllerInputOUYA();
				} else if (controllerType==InputControllerType.AndroidGeneric) {
					mapControllerInput[i] = new ControllerInputAndroidGeneric();
				} else if (controllerType==InputControllerType.MogaPro) {
					mapControllerInput[i] = new ControllerInputMogaPro();
				}
				// The subclass initialize throws KeyNotFoundException if its static
				// initializeInput has not filled mapInput.
				mapControllerInput[i].initialize(i.ToString());
			}

			// Marked after every entry exists; these eight are read as axes, and the rest are read
			// as buttons.
			for(ControllerInput i = ControllerInput.LStickX; i<= ControllerInput.RTrigger; i++) {
				mapControllerInput[i].isAxis=true;
			}
		}
	}

	/// <summary>
	/// Sets controllerType and calls that layout's static initializeInput, which fills the name
	/// table that initControllerInput's initialize calls look up. Only the first joystick name is
	/// checked, in upper case, so matching ignores case. The editor and the Windows player pick a
	/// layout from the platform alone, whatever the name.
	/// </summary>
	protected void detectControllerType() {
		controllerType = InputControllerType.None;
		
		string[] names = Input.GetJoystickNames();
		if (names.Length<1) { // probably an error
			// An empty list is replaced with one empty name so names[0] can be read; an empty name
			// matches no check below, leaving only the Moga test.
			names = new string[1]{String.Empty};
		}

		/* NOTE: I'm not sure the best way to determine which controller, since a Windows version
		 * supports multiple controller types. For now, doing specific checks. 
		 * 
		 * Can't check input names directly since sometimes they return empty strings for the controller name.
		 * Sometimes is permission error, other times is supposedly because its MTP (Media Transfer Protocol).
		 */
		if (Application.isEditor) {
			controllerType=InputControllerType.AndroidPS3;
			ControllerInputAndroidPS3.initializeInput();
		} else if (Application.platform==RuntimePlatform.WindowsPlayer) {
			controllerType= InputControllerType.WindowsXBox;
			ControllerInputWindowsXBox.initializeInput();
		} else if (names[0].ToString().ToUpper().Contains("GENERIC X-BOX")) {
			controllerType= InputControllerType.AndroidXBox;
			ControllerInputAndroidXBox.initializeInput();
		} else if (names[0].ToString().ToUpper().Contains("NVIDIA_JOYPAD")) {
			controllerType= InputControllerType.ProjectShield;
			ControllerInputProjectShield.initializeInput();
		} else if (names[0].ToString().ToUpper().Contains("OUYA GAME CONTROLLER")) {
			controllerType = InputControllerType.OUYA;
			ControllerInputOUYA.initializeInput();
		} else if (names[0].ToString().ToUpper().Contains("PLAYSTATION")) {
			controllerType= InputControllerType.AndroidPS3;
			ControllerInputAndroidPS3.initializeInput(); 
		} else if (names[0].ToString().ToUpper().Contains("USB CONTROLLER")) {
			controllerType= InputControllerType.AndroidGeneric;
			ControllerInputAndroidGeneric.initializeInput();
		} else if (detectMogaController()) {
			controllerType= InputControllerType.MogaPro;
			ControllerInputMogaPro.initializeInput();
		}

		Debug.Log("Detected controller type: "+controllerType.ToString());
	}

	/// <summary>
	/// Returns true only on Android, when the Java Controller instance exists, its init succeeds
	/// and its state query returns the Moga Pro value; every other case returns false.
	/// </summary>
	public static bool detectMogaController() {
		if (Application.platform==RuntimePlatform.Android) {
			AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject activity = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
			using (AndroidJavaClass clazz = new AndroidJavaClass("com.bda.controller.Controller")) {
				AndroidJavaObject controller = clazz.CallStatic<AndroidJavaObject>("getInstance", activity);
				if (controller!=null && controller.Call<bool>("init") == true)
				{
					if (controller.Call<int>("getState", 1/*Controller.STATE_CURRENT_PRODUCT_VERSION*/) == 1/*com.bda.contoller.Controller.ACTION_VERSION_MOGA_PRO*/)
					{
						return true;
					}
				}
			}

		}
		return false;
	}
}


/* Information for an Axis or a Button */
public class ControllerInputInfo {
	/// <summary>
	/// Unity input name passed to every Input.GetAxis and GetButton call on this object.
	/// </summary>
	public string inputName;
	public bool isAxis;
	public bool invert;
	/// <summary>
	/// Set by getButtonDownConsume and cleared by resetConsume at the start of each controller-mode
	/// onUpdate.
	/// </summary>
	public bool isConsumed;

	/// <summary>
	/// When true, mapAxisRange turns a -1..+1 reading into 0..+1.
	/// </summary>
	public bool remapNegativeToPositiveRange;
	
	/// <summary>
	/// Seconds between repeated steps from getAxisDiscreteWithInterval while an axis stays pushed.
	/// </summary>
	public static float AXIS_DISCRETE_INTERVAL = 0.5f;

	/// <summary>
	/// realtimeSinceStartup after which the next discrete step may fire; 0 lets the next push fire
	/// at once.
	/// </summary>
	public float timeNextDiscrete;
	
	/// <summary>
	/// Last mapped reading, overwritten by each discrete call.
	/// </summary>
	protected float lastValue;
	protected float scratchValue;

	public virtual void initialize(string name) {
		inputName = name;
	}

	public void resetConsume() {
		isConsumed=false;
	}

	/// <summary>
	/// With remap, -1 gives 0, 0 gives 0.5 and +1 gives 1, or the negated value when invert is also
	/// set; without remap, invert only flips the sign.
	/// </summary>
	protected float mapAxisRange(float f) {
		if (remapNegativeToPositiveRange) {
			if (invert) {
				return -0.5f*(f+1.0f);
			} else {
				return 0.5f*(f+1.0f);
			}
		} else {
			if (invert) {
				return -1.0f*f;
			} else {
				return f;
			}
		}
	}

	/* Methods to get values in controller methods
	 */
	
	// Axis
	// Returns -1..+1
	public virtual float getAxis() {
		return mapAxisRange(Input.GetAxis(inputName));
	}

	/// <summary>
	/// Uses a 0.5 threshold on the mapped value: 0.49 gives 0, 0.5 gives +1, -0.7 gives -1.
	/// </summary>
	public virtual int getAxisDiscrete() {
		lastValue = mapAxisRange(Input.GetAxis(inputName));

		if (Mathf.Abs(lastValue)<0.5f) return 0;
		else if (lastValue>=0.5f) return +1;
		else return -1;
	}

	/// <summary>
	/// The first push past 0.5 fires at once because timeNextDiscrete is 0, then repeats every
	/// interval: held from t=10.0, it returns +1 at 10.0, 0 until 10.5 has passed, then +1 again;
	/// letting go resets the timer.
	/// </summary>
	public virtual int getAxisDiscreteWithInterval() {
		lastValue= mapAxisRange(Input.GetAxis(inputName));

		if (Mathf.Abs(lastValue)<0.5f) {
			timeNextDiscrete = 0;
			return 0;
		}

		if (Time.realtimeSinceStartup > timeNextDiscrete) {
			timeNextDiscrete = Time.realtimeSinceStartup+AXIS_DISCRETE_INTERVAL;

			if (lastValue>=0.5f) return +1;
			else return -1;
		}

		return 0;
	}

	// Buttons

	/* Returns true only during the frame the button is pressed down.
	 */
	public virtual bool getButtonDown() {
		return Input.GetButtonDown(inputName);
	}

	/// <summary>
	/// Returns true at most once per frame per input object, no matter how many callers ask,
	/// because the flag stays set until onUpdate resets it.
	/// </summary>
	public virtual bool getButtonDownConsume() {
		if (isConsumed) return false;

		if (Input.GetButtonDown(inputName)) {
			isConsumed = true;
			return true;
		}
		return false;

	}

	/* Returns true only during the frame the button is released.
	 */
	public virtual bool getButtonUp() {
		return Input.GetButtonUp(inputName);
	}

	/* Gets the button pressed state the first frame the button is pressed down, and keeps returning true
	 * for all subsequent frames, unitl the button is released.
	 */
	public virtual bool getButton() {
		return Input.GetButton(inputName);
	}

}


/// <summary>
/// Windows layout: one static table maps each logical input name to a Unity input name, and each
/// instance copies its own entry.
/// </summary>
public class ControllerInputWindowsXBox : ControllerInputInfo {
	/// <summary>
	/// Static, so the table is filled once and shared by every instance for the life of the
	/// program.
	/// </summary>
	protected static bool initialized;
	protected static Dictionary<string, string> mapInput = new Dictionary<string, string>();


	/** 
	 * Obligatory dynamically created statically named method
	 */
	public override void initialize(string name) {
		// Sets only inputName, with no remap or invert, so these axes are read as raw -1..+1
		// values.
		inputName = mapInput[name];
	}

	public static void initializeInput() {
		if (initialized) {
			return; // already initialized (stored in static var)
		}
		initialized = true;

		// Keys are the enum names from ToString, the same strings initControllerInput passes to
		// initialize.
		mapInput[InputHandler.ControllerInput.LStickX.ToString()] = "Horizontal";
		mapInput[InputHandler.ControllerInput.LStickY.ToString()] = "Vertical";
		mapInput[InputHandler.ControllerInput.RStickX.ToString()] = "Axis4";
		mapInput[InputHandler.ControllerInput.RStickY.ToString()] = "Axis5";
		mapInput[InputHandler.ControllerInput.DpadX.ToString()] = "Axis6";
		mapInput[InputHandler.ControllerInput.DpadY.ToString()] = "Axis7";
		mapInput[InputHandler.ControllerInput.LTrigger.ToString()] = "Axis9";
		mapInput[InputHandler.ControllerInput.RTrigger.ToString()] = "Axis10";
		mapInput[InputHandler.ControllerInput.LBumper.ToString()] = "Button4";
		mapInput[InputHandler.ControllerInput.RBumper.ToString()] = "Button5";
		mapInput[InputHandler.ControllerInput.BtnUp.ToString()] = "Button3";		// y
		mapInput[InputHandler.ControllerInput.BtnDown.ToString()] = "Button0";		// a
		mapInput[InputHandler.ControllerInput.BtnLeft.ToString()] = "Button2";		// x
		mapInput[InputHandler.ControllerInput.BtnRight.ToString()] = "Button1";	// b
		mapInput[InputHandler.ControllerInput.BtnBack.ToString()] = "Button6";
		mapInput[InputHandler.ControllerInput.BtnStart.ToString()] = "Button7";
		mapInput[InputHandler.ControllerInput.BtnLStick.ToString()] = "Button8";
		mapInput[InputHandler.ControllerInput.BtnRStick.ToString()] = "Button9";
		// Every logical input gets a key, even with no known control, so the lookup in initialize
		// finds a value for each.
		mapInput[InputHandler.ControllerInput.BtnOther1.ToString()] = "Unknown";
		mapInput[InputHandler.ControllerInput.BtnOther2.ToString()] = "Unknown";
		mapInput[InputHandler.ControllerInput.BtnOther3.ToString()] = "Unknown";
		mapInput[InputHandler.ControllerInput.BtnOther4.ToString()] = "Unknown";
		mapInput[InputHandler.ControllerInput.BtnOther5.ToString()] = "Unknown";
		mapInput[InputHandler.ControllerInput.BtnOther6.ToString()] = "Unknown";
		mapInput[InputHandler.ControllerInput.BtnOther7.ToString()] = "Unknown";
		mapInput[InputHandler.ControllerInput.BtnOther8.ToString()] = "Unknown";
		mapInput[InputHandler.ControllerInput.Touchpanel.ToString()] = "Unknown";
	}
}


/// <summary>
/// Android Xbox layout: same table scheme, and initialize also sets per-input remap and invert
/// flags.
/// </summary>
public class ControllerInputAndroidXBox : ControllerInputInfo {
	protected static bool initialized;
	protected static Dictionary<string, string> mapInput = new Dictionary<string, string>();

	/** 
	 * Obligatory dynamically created statically named method
	 */
	public override void initialize(string name) {
		inputName = mapInput[name];
		// Triggers report -1 at rest and +1 when fully pulled, so remap gives 0 at rest and 1 when
		// fully pulled.
		if (name==InputHandler.ControllerInput.LTrigger.ToString()) {
			remapNegativeToPositiveRange=true;
		} else if (name==InputHandler.ControllerInput.RTrigger.ToString()) {
			remapNegativeToPositiveRange=true;
		}
		// Inverts DpadY, so a raw +1 is read as -1.
		if (name==InputHandler.ControllerInput.DpadY.ToString()) {
			invert = true;
		}
	}

	public static void initializeInput() {
		if (initialized) {
			return; // already initialized (stored in static var)
		}
		initialized = true;

		mapInput[InputHandler.ControllerInput.LStickX.ToString()] = "Horizontal";
		mapInput[InputHandler.ControllerInput.LStickY.ToString()] = "Vertical";
		mapInput[InputHandler.ControllerInput.RStickX.ToString()] = "Axis4";
		mapInput[InputHandler.ControllerInput.RStickY.ToString()] = "Axis5";
		mapInput[InputHandler.ControllerInput.DpadX.ToString()] = "Axis7";
		mapInput[InputHandler.ControllerInput.DpadY.ToString()] = "Axis8";
		mapInput[InputHandler.ControllerInput.LTrigger.ToString()] = "Axis3";
		mapInput[InputHandler.ControllerInput.RTrigger.ToString()] = "Axis6";
		mapInput[InputHandler.ControllerInput.LBumper.ToString()] = "Button6";
		mapInput[InputHandler.ControllerInput.RBumper.ToString()] = "Button7";
		mapInput[InputHandler.ControllerInput.BtnUp.ToString()] = "Button4";
		mapInput[InputHandler.ControllerInput.BtnDown.ToString()] = "Button0";
		mapInput[InputHandler.ControllerInput.BtnLeft.ToString()] = "Button3";
		mapInput[InputHandler.ControllerInput.BtnRight.ToString()] = "Button1";	
		mapInput[InputHandler.ControllerInput.BtnBack.ToString()] = "Button10";
		mapInput[InputHandler.ControllerInput.BtnStart.ToString()] = "Button11";
		mapInput[InputHandler.ControllerInput.BtnLStick.ToString()] = "Button13";
		mapInput[InputHandler.ControllerInput.BtnRStick.ToString()] = "Button14";
		mapInput[InputHandler.ControllerInput.BtnOther1.ToString()] = "Unknown";
		mapInput[InputHandler.ControllerInput.BtnOther2.ToString()] = "Unknown";
		mapInput[InputHandler.ControllerInput.BtnOther3.ToString()] = "Unknown";
		mapInput[InputHandler.ControllerInput.BtnOther4.ToString()] = "Unknown";
		mapInput[InputHandler.ControllerInput.BtnOther5.ToString()] = "Unknown";
		mapInput[InputHandler.ControllerInput.BtnOther6.ToString()] = "Unknown";
		mapInput[InputHandler.ControllerInput.BtnOther7.ToString()] = "Unknown";
		mapInput[InputHandler.ControllerInput.BtnOther8.ToString()] = "Unknown";
		mapInput[InputHandler.ControllerInput.Touchpanel.ToString()] = "Unknown";
	}
}

/// <summary>
/// PS3 layout: the d-pad arrives as four buttons, so the axis reads for DpadX and DpadY are built
/// from button states in place of a named axis.
/// </summary>
public class ControllerInputAndroidPS3 : ControllerInputInfo {
	protected static bool initialized;
	protected static Dictionary<string, string> mapInput = new Dictionary<string, string>();

	/// <summary>
	/// Unity button names for each d-pad direction, read directly by the overrides below.
	/// </summary>
	protected static string DPAD_LEFT="Button7";
	protected static string DPAD_RIGHT="Button5";
	protected static string DPAD_UP="Button4";
	protected static string DPAD_DOWN="Button6";
	
	/// <summary>
	/// Keeps the logical name, since both d-pad entries share the same inputName and could not be
	/// told apart by it.
	/// </summary>
	protected string baseName;

	/** 
	 * Obligatory dynamically created statically named method
	 */
	public override void initialize(string name) {
		inputName = mapInput[name];
		baseName = name;
		if (name==InputHandler.ControllerInput.DpadY.ToString()) {
			invert = true;
		}
	}

	public static void initializeInput() {
		if (initialized) {
			return; // already initialized (stored in static var)
		}
		initialized = true;

		mapInput[InputHandler.ControllerInput.LStickX.ToString()] = "Horizontal";
		mapInput[InputHandler.ControllerInput.LStickY.ToString()] = "Vertical";
		mapInput[InputHandler.ControllerInput.RStickX.ToString()] = "Axis3";
		mapInput[InputHandler.ControllerInput.RStickY.ToString()] = "Axis4";
		// Both d-pad entries share this name; the overrides below read the DPAD buttons for them
		// in place of this axis.
		mapInput[InputHandler.ControllerInput.DpadX.ToString()] = "Special";
		mapInput[InputHandler.ControllerInput.DpadY.ToString()] = "Special";
		mapInput[InputHandler.ControllerInput.LTrigger.ToString()] = "Axis5";
		mapInput[InputHandler.ControllerInput.RTrigger.ToString()] = "Axis6";
		mapInput[InputHandler.ControllerInput.LBumper.ToString()] = "Button10";
		mapInput[InputHandler.ControllerInput.RBumper.ToString()] = "Button11";
		mapInput[InputHandler.ControllerInput.BtnUp.ToString()] = "Button12";
		mapInput[InputHandler.ControllerInput.BtnDown.ToString()] = "Button14";
		mapInput[InputHandler.ControllerInput.BtnLeft.ToString()] = "Button15";
		mapInput[InputHandler.ControllerInput.BtnRight.ToString()] = "Button13";
		mapInput[InputHandler.ControllerInput.BtnBack.ToString()] = "Button0";
		mapInput[InputHandler.ControllerInput.BtnStart.ToString()] = "Button3";
		mapInput[InputHandler.ControllerInput.BtnLStick.ToString()] = "Button1";
		mapInput[InputHandler.ControllerInput.BtnRStick.ToString()] = "Button2";
		mapInput[InputHandler.ControllerInput.BtnOther1.ToString()] = "Unknown";
		mapInput[InputHandler.ControllerInput.BtnOther2.ToString()] = "Unknown";
		mapInput[InputHandler.ControllerInput.BtnOther3.ToString()] = "Unknown";
		mapInput[InputHandler.ControllerInput.BtnOther4.ToString()] = "Unknown";
		mapInput[InputHandler.ControllerInput.BtnOther5.ToString()] = "Unknown";
		mapInput[InputHandler.ControllerInput.BtnOther6.ToString()] = "Unknown";
		mapInput[InputHandler.ControllerInput.BtnOther7.ToString()] = "Unknown";
		mapInput[InputHandler.ControllerInput.BtnOther8.ToString()] = "Unknown";
		mapInput[InputHandler.ControllerInput.Touchpanel.ToString()] = "Unknown";
	}

	/// <summary>
	/// Left is checked before right, so pressing both gives -1 on X. On Y, up feeds -1 and down +1,
	/// and invert flips this so up reads +1.
	/// </summary>
	public override float getAxis() {
		if (baseName==InputHandler.ControllerInput.DpadX.ToString()) {
			if (Input.GetButton(DPAD_LEFT)) {
				return mapAxisRange(-1f);
			}
			if (Input.GetButton(DPAD_RIGHT)) {
				return mapAxisRange(1f);
			}
			return 0;
		} else if (baseName==InputHandler.ControllerInput.DpadY.ToString()) {
			if (Input.GetButton(DPAD_UP)) {
				return mapAxisRange(-1f);
			}
			if (Input.GetButton(DPAD_DOWN)) {
				return mapAxisRange(1f);
			}
			return 0;

		} else return mapAxisRange(Input.GetAxis(inputName));
	}

	/// <summary>
	/// Same direction rules as getAxis; with no d-pad button held, lastValue is 0, which maps to a
	/// step of 0.
	/// </summary>
	public override int getAxisDiscrete() {
		if (baseName==InputHandler.ControllerInput.DpadX.ToString()) {
			if (Input.GetButton(DPAD_LEFT)) {
				lastValue = mapAxisRange(-1f);
			} else if (Input.GetButton(DPAD_RIGHT)) {
				lastValue = mapAxisRange(1f);
			} else {
				lastValue = 0f;
			}
		} else if (baseName==InputHandler.ControllerInput.DpadY.ToString()) {
			if (Input.GetButton(DPAD_UP)) {
				lastValue = mapAxisRange(-1f);
			} else if (Input.GetButton(DPAD_DOWN)) {
				lastValue = mapAxisRange(1f);
			} else {
				lastValue = 0f;
			}
		} else {
			lastValue = mapAxisRange(Input.GetAxis(inputName));
		}

		if (Mathf.Abs(lastValue)<0.5f) return 0;
		else if (lastValue>=0.5f) return +1;
		else return -1;
	}

	/// <summary>
	/// Same button handling as getAxisDiscrete, then the base class's timing: an immediate step,
	/// repeats every AXIS_DISCRETE_INTERVAL, and a reset on release.
	/// </summary>
	public override int getAxisDiscreteWithInterval() {
		if (baseName==InputHandler.ControllerInput.DpadX.ToString()) {
			if (Input.GetButton(DPAD_LEFT)) {
				lastValue = mapAxisRange(-1f);
			} else if (Input.GetButton(DPAD_RIGHT)) {
				lastValue = mapAxisRange(1f);
			} else {
				lastValue = 0f;
			}
		} else if (baseName==InputHandler.ControllerInput.DpadY.ToString()) {
			if (Input.GetButton(DPAD_UP)) {
				lastValue = mapAxisRange(-1f);
			} else if (Input.GetButton(DPAD_DOWN)) {
				lastValue = mapAxisRange(1f);
			} else {
				lastValue = 0f;
			}
		} else {
			lastValue = mapAxisRange(Input.GetAxis(inputName));
		}
		
		if (Mathf.Abs(lastValue)<0.5f) {
			timeNextDiscrete = 0;
			return 0;
		}
		
		if (Time.realtimeSinceStartup > timeNextDiscrete) {
			timeNextDiscrete = Time.realtimeSinceStartup+AXIS_DISCRETE_INTERVAL;
			if (lastValue>=0.5f) return +1;
			else return -1;
		}
		
		return 0;
	}
}
