/*
 * Reads the program's abstract controller inputs from a MogaInput component instead of Unity's
 * Input Manager. The static initializeInput creates one persistent GameObject carrying MogaInput,
 * then registers each abstract stick, trigger and button name with a numeric code, plus four
 * private D-pad button names. Instances keep the abstract name itself as inputName. The axis reads
 * build DpadX and DpadY from the four D-pad buttons and pass every other axis to
 * MogaInput.GetAxis, while the button reads query MogaInput directly by inputName.
 */
using UnityEngine;

public class ControllerInputMogaPro : ControllerInputInfo
{
	/// <summary>
	/// Static guard, so only one _MogaInput object is created and registration runs once.
	/// </summary>
	protected static bool initialized = false;
	/// <summary>
	/// Holds the component added in initializeInput; the reads themselves go through MogaInput's
	/// static methods.
	/// </summary>
	protected static MogaInput mogaInput;
	/// <summary>
	/// When set, the axis reads return 0 at once; the button reads do not check it.
	/// </summary>
	protected bool isEmptyInput;
	
	/// <summary>
	/// Registered button names for the D-pad; DpadX and DpadY have no registration of their own and
	/// are built from these four.
	/// </summary>
	protected static string DPAD_LEFT = "DpadLeft";
	protected static string DPAD_RIGHT = "DpadRight";
	protected static string DPAD_UP = "DpadUp";
	protected static string DPAD_DOWN = "DpadDown";

	public override void initialize (string name)
	{
		this.inputName = name;
		// The vertical D-pad and the left stick's Y axis both set the base invert flag; other
		// names keep the base default.
		if(name == InputHandler.ControllerInput.DpadY+"")
		{
			this.invert = true;
		}
		else if(name == InputHandler.ControllerInput.LStickY+"")
		{
			this.invert = true;
		}
	}
	public static void initializeInput()
	{
		if(initialized) return;
		ControllerInputMogaPro.initialized = true;
		
		GameObject gameObject = new GameObject ("_MogaInput");
		ControllerInputMogaPro.mogaInput = gameObject.AddComponent<MogaInput>();
		// Keeps the MogaInput object alive across scene loads, which matters because initialized
		// blocks a second creation.
		GameObject.DontDestroyOnLoad(gameObject);

				
		// Sticks and triggers are registered as axes; the D-pad, face, bumper, menu and
		// stick-click inputs are registered as buttons.
		MogaInput.RegisterInputAxis (InputHandler.ControllerInput.LStickX+"",0);
		MogaInput.RegisterInputAxis (InputHandler.ControllerInput.LStickY+"",1);
		MogaInput.RegisterInputAxis (InputHandler.ControllerInput.RStickX+"",11);
		MogaInput.RegisterInputAxis (InputHandler.ControllerInput.RStickY+"",14);
		
		MogaInput.RegisterInputAxis (InputHandler.ControllerInput.LTrigger+"",17);
		MogaInput.RegisterInputAxis (InputHandler.ControllerInput.RTrigger+"",18);


		MogaInput.RegisterInputButton (DPAD_LEFT,21);
		MogaInput.RegisterInputButton (DPAD_RIGHT,22);
		MogaInput.RegisterInputButton (DPAD_UP,19);
		MogaInput.RegisterInputButton (DPAD_DOWN,20);


		MogaInput.RegisterInputButton (InputHandler.ControllerInput.LBumper+"",102);
		MogaInput.RegisterInputButton (InputHandler.ControllerInput.RBumper+"",103);


		MogaInput.RegisterInputButton (InputHandler.ControllerInput.BtnUp+"",100);
		MogaInput.RegisterInputButton (InputHandler.ControllerInput.BtnDown+"",96);
		MogaInput.RegisterInputButton (InputHandler.ControllerInput.BtnLeft+"",99);
		MogaInput.RegisterInputButton (InputHandler.ControllerInput.BtnRight+"",97);

		MogaInput.RegisterInputButton (InputHandler.ControllerInput.BtnBack+"",109);
		MogaInput.RegisterInputButton (InputHandler.ControllerInput.BtnStart+"",108);
		
		MogaInput.RegisterInputButton (InputHandler.ControllerInput.BtnLStick+"",106);
		MogaInput.RegisterInputButton (InputHandler.ControllerInput.BtnRStick+"",107);
	}


	public override float getAxis ()
	{
		if(this.isEmptyInput) return 0;

		if(this.inputName == InputHandler.ControllerInput.DpadX+"")
		{

			Debug.Log ("getMogaDpadX");

			// Left is checked before right, so holding both reads as left; the same order makes up
			// win over down on the Y axis.
			if(MogaInput.GetButton(DPAD_LEFT))
			{
				return mapAxisRange(-1);
			}
			else if(MogaInput.GetButton(DPAD_RIGHT))
			{
				return mapAxisRange(1);
			}
			return 0;
		}
		else if(this.inputName == InputHandler.ControllerInput.DpadY+"")
		{
			Debug.Log ("getMogaDpadY");
			if(MogaInput.GetButton(DPAD_UP))
			{
				return mapAxisRange(-1);
			}
			else if(MogaInput.GetButton(DPAD_DOWN))
			{
				return mapAxisRange(1);
			}
			return 0;
		}
		return mapAxisRange(MogaInput.GetAxis(inputName));
	}
	public override int getAxisDiscrete()
	{
		if(this.isEmptyInput) return 0;
		
		// Non-axis inputs return 1 while getButton is true and 0 otherwise, without the D-pad
		// handling below.
		if(!this.isAxis)
		{
			if(this.getButton())
			{
				return 1;
			}
			return 0;
		}
		if(this.inputName == InputHandler.ControllerInput.DpadX+"")
		{
			if(MogaInput.GetButton(DPAD_LEFT))
			{
				lastValue = mapAxisRange(-1);
			}
			else if(MogaInput.GetButton(DPAD_RIGHT))
			{
				lastValue = mapAxisRange(1);
			}
			else
			{
				lastValue = 0;
			}
		}
		else if(this.inputName == InputHandler.ControllerInput.DpadY+"")
		{
			if(MogaInput.GetButton(DPAD_UP))
			{
				lastValue = mapAxisRange(-1);
			}
			else if(MogaInput.GetButton(DPAD_DOWN))
			{
				lastValue = mapAxisRange(1);
			}
			else
			{
				lastValue = 0;
			}
		}
		else
		{
			lastValue = mapAxisRange(MogaInput.GetAxis(inputName));
		}		

		// Magnitudes under 0.5 give 0, values of 0.5 and above give 1, and -0.5 and below give -1,
		// so -0.8 gives -1.
		if(Mathf.Abs(lastValue) < 0.5f)
		{
			return 0;
		}		
		else if(lastValue >= 0.5f)
		{
			return 1;
		}
		return -1;
	}
	
	/// <summary>
	/// Same reading as getAxisDiscrete but with no non-axis branch, and a held value steps only
	/// once per AXIS_DISCRETE_INTERVAL.
	/// </summary>
	public override int getAxisDiscreteWithInterval ()
	{
		if(this.isEmptyInput) return 0;

		if(this.inputName == InputHandler.ControllerInput.DpadX+"")
		{
			if(MogaInput.GetButton(DPAD_LEFT))
			{
				lastValue = mapAxisRange(-1);
			}
			else if(MogaInput.GetButton(DPAD_RIGHT))
			{
				lastValue = mapAxisRange(1);
			}
			else
			{
				lastValue = 0;
			}
		}
		else if(this.inputName == InputHandler.ControllerInput.DpadY+"")
		{
			if(MogaInput.GetButton(DPAD_UP))
			{
				lastValue = mapAxisRange(-1);
			}
			else if(MogaInput.GetButton(DPAD_DOWN))
			{
				lastValue = mapAxisRange(1);
			}
			else
			{
				lastValue = 0;
			}
		}
		else
		{
			lastValue = mapAxisRange(MogaInput.GetAxis(inputName));
		}		
		
		float t = Time.realtimeSinceStartup;
		// Falling under 0.5 resets timeNextDiscrete to 0, so the next push steps on its first
		// read.
		if(Mathf.Abs(lastValue) < 0.5f)
		{
			timeNextDiscrete = 0;
			return 0;
		}
		else if(t > timeNextDiscrete)
		{
			timeNextDiscrete = t + ControllerInputInfo.AXIS_DISCRETE_INTERVAL;
			if(lastValue >= 0.5f)
			{
				return 1;
			}
			return -1;
			
		}
		return 0;
	}
	
	
	public override bool getButtonDown()
	{
		return MogaInput.GetButtonDown(inputName);
	}
	
	/// <summary>
	/// Returns true for one press and then false on every later call, since this method sets
	/// isConsumed but never clears it.
	/// </summary>
	public override bool getButtonDownConsume()
	{
		if(this.isConsumed) return false;
		if(MogaInput.GetButtonDown(inputName))
		{
			this.isConsumed = true;
			return true;
		}
		return false;
	}
	
	public override bool getButtonUp()
	{
		return MogaInput.GetButtonUp(inputName);
	}
	
	public override bool getButton()
	{
		return MogaInput.GetButton(inputName);
	}
}
