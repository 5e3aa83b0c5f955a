/*
 * Maps the program's abstract controller inputs onto Unity Input Manager axis and button names for
 * a generic Android gamepad, and reads them. The static initializeInput fills one shared table
 * keyed by the string form of each InputHandler.ControllerInput member, and it must run before any
 * instance's initialize, which looks its own name up in that table. Each instance then serves
 * reads through getAxis and two discrete variants. These treat the two triggers as buttons and
 * every other input as a Unity axis, and they share lastValue and timeNextDiscrete with the
 * ControllerInputInfo base.
 */
using System.Collections.Generic;
using UnityEngine;

public class ControllerInputAndroidGeneric : ControllerInputInfo
{
	/// <summary>
	/// Static guard shared by all instances, so the table is filled only once per run.
	/// </summary>
	protected static bool initialized = false;

	/// <summary>
	/// The abstract input name passed to initialize; the trigger checks compare against it because
	/// inputName holds the mapped Unity name instead.
	/// </summary>
	protected string baseName;

	/// <summary>
	/// Shared by every instance; BtnOther1 to BtnOther8 and Touchpanel all map to the same
	/// placeholder "Unknown".
	/// </summary>
	protected static Dictionary<string, string> mapInput = new Dictionary<string, string>();

	public override void initialize (string name)
	{
		// Dictionary indexing throws KeyNotFoundException when name has no entry, which holds for
		// every name until initializeInput has run.
		this.inputName = mapInput[name];
		this.baseName = name;

		// Only the vertical D-pad sets the base invert flag.
		if(name == InputHandler.ControllerInput.DpadY+"")
		{
			this.invert = true;
		}
	}
	public static void initializeInput()
	{
		if(initialized) return;
		ControllerInputAndroidGeneric.initialized = true;

		mapInput[""+InputHandler.ControllerInput.LStickX] = "Horizontal";
		mapInput[""+InputHandler.ControllerInput.LStickY] = "Vertical";
		mapInput[""+InputHandler.ControllerInput.RStickX] = "Axis3";
		mapInput[""+InputHandler.ControllerInput.RStickY] = "Axis4";
		
		mapInput[""+InputHandler.ControllerInput.DpadX] = "Axis5";
		mapInput[""+InputHandler.ControllerInput.DpadY] = "Axis6";

		// The triggers are mapped to button names, which is why the read methods answer trigger
		// queries through getButton instead of Input.GetAxis.
		mapInput[""+InputHandler.ControllerInput.LTrigger] = "Button6";
		mapInput[""+InputHandler.ControllerInput.RTrigger] = "Button7";
		mapInput[""+InputHandler.ControllerInput.LBumper] = "Button4";
		mapInput[""+InputHandler.ControllerInput.RBumper] = "Button5";
		
		mapInput[""+InputHandler.ControllerInput.BtnUp] = "Button0";
		mapInput[""+InputHandler.ControllerInput.BtnDown] = "Button2";
		mapInput[""+InputHandler.ControllerInput.BtnLeft] = "Button3";
		mapInput[""+InputHandler.ControllerInput.BtnRight] = "Button1";
		
		mapInput[""+InputHandler.ControllerInput.BtnBack] = "Button8";
		mapInput[""+InputHandler.ControllerInput.BtnStart] = "Button9";
		mapInput[""+InputHandler.ControllerInput.BtnLStick] = "Button10";
		mapInput[""+InputHandler.ControllerInput.BtnRStick] = "Button11";

		mapInput[""+InputHandler.ControllerInput.BtnOther1] = "Unknown";
		mapInput[""+InputHandler.ControllerInput.BtnOther2] = "Unknown";
		mapInput[""+InputHandler.ControllerInput.BtnOther3] = "Unknown";
		mapInput[""+InputHandler.ControllerInput.BtnOther4] = "Unknown";
		mapInput[""+InputHandler.ControllerInput.BtnOther5] = "Unknown";
		mapInput[""+InputHandler.ControllerInput.BtnOther6] = "Unknown";
		mapInput[""+InputHandler.ControllerInput.BtnOther7] = "Unknown";
		mapInput[""+InputHandler.ControllerInput.BtnOther8] = "Unknown";

		mapInput[""+InputHandler.ControllerInput.Touchpanel] = "Unknown";


	}
	public override float getAxis ()
	{
		// A trigger reports either mapAxisRange(1.0f) while held or 0 when released, with no value
		// in between.
		if(this.baseName == InputHandler.ControllerInput.LTrigger+"")
		{
			if(this.getButton())
			{
				return mapAxisRange(1.0f);
			}
			return 0;
		}
		else if(this.baseName == InputHandler.ControllerInput.RTrigger+"")
		{
			if(this.getButton())
			{
				return mapAxisRange(1.0f);
			}
			return 0;
		}
		return mapAxisRange(Input.GetAxis(inputName));
	}
	public override int getAxisDiscrete()
	{
		// Non-axis inputs return 1 while held and 0 otherwise, skipping the axis reading below.
		if(!this.isAxis)
		{
			if(this.getButton())
			{
				return 1;
			}
			return 0;
		}
		if(this.baseName == InputHandler.ControllerInput.LTrigger+"")
		{
			if(this.getButton())
			{
				lastValue = mapAxisRange(1.0f);
			}
			else
			{
				lastValue = 0;
			}
		}
		else if(this.baseName == InputHandler.ControllerInput.RTrigger+"")
		{
			if(this.getButton())
			{
				lastValue = mapAxisRange(1.0f);
			}
			else
			{
				lastValue = 0;
			}
		}
		else
		{
			lastValue = mapAxisRange(Input.GetAxis(inputName));
		}

		// Rounds at a 0.5 threshold: 0.7 gives 1, -0.6 gives -1 and 0.3 gives 0.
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
	/// Same reading as getAxisDiscrete but with no non-axis branch, and a held direction steps only
	/// once per AXIS_DISCRETE_INTERVAL.
	/// </summary>
	public override int getAxisDiscreteWithInterval ()
	{
		if(this.baseName == InputHandler.ControllerInput.LTrigger+"")
		{
			if(this.getButton())
			{
				lastValue = mapAxisRange(1.0f);
			}
			else
			{
				lastValue = 0;
			}
		}
		else if(this.baseName == InputHandler.ControllerInput.RTrigger+"")
		{
			if(this.getButton())
			{
				lastValue = mapAxisRange(1.0f);
			}
			else
			{
				lastValue = 0;
			}
		}
		else
		{
			lastValue = mapAxisRange(Input.GetAxis(inputName));
		}

		float t = Time.realtimeSinceStartup;
		if(Mathf.Abs(lastValue) < 0.5f)
		{
			// Dropping below 0.5 clears the timer so the next push steps at once; a push read at t
			// = 10 returns 1 and sets the next time to 10 plus the interval, so reads before then
			// return 0.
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
}
