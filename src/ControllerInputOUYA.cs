/*
 * Maps abstract controller inputs to Unity Input Manager names through a static table filled once
 * by initializeInput, which must run before any instance's initialize looks up its name. Sticks
 * and triggers are read as Unity axes. The D-pad has only a placeholder entry in the table, so
 * DpadX and DpadY are built from four fixed button names, chosen by comparing baseName. The
 * discrete reads round the value at 0.5, and the interval variant repeats a held direction at most
 * once per AXIS_DISCRETE_INTERVAL. The button reads query Input by the mapped name and return
 * false when isEmptyInput is set.
 */
using System.Collections.Generic;
using UnityEngine;

public class ControllerInputOUYA : ControllerInputInfo
{
	protected static bool initialized = false;
	/// <summary>
	/// The abstract name from initialize, used for the D-pad checks because inputName holds the
	/// mapped name.
	/// </summary>
	protected string baseName;

	/// <summary>
	/// Shared by all instances; BtnBack, BtnStart, the BtnOther entries and Touchpanel all map to
	/// the placeholder "Unknown".
	/// </summary>
	protected static Dictionary<string, string> mapInput = new Dictionary<string, string>();
	protected bool isEmptyInput;

	/// <summary>
	/// Unity button names read for the D-pad directions in place of the "Special" table entries.
	/// </summary>
	protected static string DPAD_LEFT = "Button10";
	protected static string DPAD_RIGHT = "Button11";
	protected static string DPAD_UP = "Button8";
	protected static string DPAD_DOWN = "Button9";
	
	public override void initialize (string name)
	{
		// Throws KeyNotFoundException for any name not in the table, which includes every name
		// before initializeInput runs.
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
		ControllerInputOUYA.initialized = true;
		
		mapInput[""+InputHandler.ControllerInput.LStickX] = "Horizontal";
		mapInput[""+InputHandler.ControllerInput.LStickY] = "Vertical";
		mapInput[""+InputHandler.ControllerInput.RStickX] = "Axis3";
		mapInput[""+InputHandler.ControllerInput.RStickY] = "Axis4";
		// Here the triggers are axes, so they go through Input.GetAxis like the sticks.
		mapInput[""+InputHandler.ControllerInput.LTrigger] = "Axis5";
		mapInput[""+InputHandler.ControllerInput.RTrigger] = "Axis6";

		// Placeholder entries; the axis reads never pass these to Input because they branch on
		// baseName first.
		mapInput[""+InputHandler.ControllerInput.DpadX] = "Special";
		mapInput[""+InputHandler.ControllerInput.DpadY] = "Special";
		
		mapInput[""+InputHandler.ControllerInput.LBumper] = "Button4";
		mapInput[""+InputHandler.ControllerInput.RBumper] = "Button5";
		
		mapInput[""+InputHandler.ControllerInput.BtnUp] = "Button2";
		mapInput[""+InputHandler.ControllerInput.BtnDown] = "Button0";
		mapInput[""+InputHandler.ControllerInput.BtnLeft] = "Button1";
		mapInput[""+InputHandler.ControllerInput.BtnRight] = "Button3";
		
		mapInput[""+InputHandler.ControllerInput.BtnBack] = "Unknown";
		mapInput[""+InputHandler.ControllerInput.BtnStart] = "Unknown";
		mapInput[""+InputHandler.ControllerInput.BtnLStick] = "Button6";
		mapInput[""+InputHandler.ControllerInput.BtnRStick] = "Button7";
		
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
		if(this.baseName == InputHandler.ControllerInput.DpadX+"")
		{
			// Left wins over right and up wins over down when both are held, because of the
			// else-if order.
			if(Input.GetButton(DPAD_LEFT))
			{
				return mapAxisRange(-1.0f);
			}
			else if(Input.GetButton(DPAD_RIGHT))
			{
				return mapAxisRange(1.0f);
			}
			return 0;
		}
		else if(this.baseName == InputHandler.ControllerInput.DpadY+"")
		{
			if(Input.GetButton(DPAD_UP))
			{
				return mapAxisRange(-1.0f);
			}
			else if(Input.GetButton(DPAD_DOWN))
			{
				return mapAxisRange(1.0f);
			}
			return 0;
		}
		return mapAxisRange(Input.GetAxis(inputName));
	}
	public override int getAxisDiscrete()
	{
		if(this.baseName == InputHandler.ControllerInput.DpadX+"")
		{
			if(Input.GetButton(DPAD_LEFT))
			{
				lastValue = mapAxisRange(-1.0f);
			}
			else if(Input.GetButton(DPAD_RIGHT))
			{
				lastValue = mapAxisRange(1.0f);
			}
			else
			{
				lastValue = 0;
			}
		}
		else if(this.baseName == InputHandler.ControllerInput.DpadY+"")
		{
			if(Input.GetButton(DPAD_UP))
			{
				lastValue = mapAxisRange(-1.0f);
			}
			else if(Input.GetButton(DPAD_DOWN))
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

		// Rounds the current value at 0.5: 0.6 gives 1, -0.9 gives -1 and 0.2 gives 0.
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
	
	public override int getAxisDiscreteWithInterval ()
	{
		if(this.baseName == InputHandler.ControllerInput.DpadX+"")
		{
			if(Input.GetButton (DPAD_LEFT))
			{
				lastValue = mapAxisRange(-1.0f);
			}
			else if(Input.GetButton (DPAD_RIGHT))
			{
				lastValue = mapAxisRange(1.0f);
			}
			else
			{
				lastValue = 0;
			}
		}
		else if(this.baseName == InputHandler.ControllerInput.DpadY+"")
		{
			if(Input.GetButton (DPAD_UP))
			{
				lastValue = mapAxisRange(-1.0f);
			}
			else if(Input.GetButton (DPAD_DOWN))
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
		// At t = 3 a held push returns 1 and blocks further steps until t passes 3 plus
		// AXIS_DISCRETE_INTERVAL; releasing below 0.5 sets timeNextDiscrete to 0, so the next push
		// steps at once.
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
		if(this.isEmptyInput) return false;
		return Input.GetButtonDown(inputName);
	}
	
	/// <summary>
	/// Reports one press and then false on later calls, since isConsumed is set here but never
	/// cleared here.
	/// </summary>
	public override bool getButtonDownConsume()
	{
		if(this.isEmptyInput) return false;
		if(this.isConsumed) return false;
		if(Input.GetButtonDown(inputName))
		{
			this.isConsumed = true;
			return true;
		}
		return false;
	}
	
	public override bool getButtonUp()
	{
		if(this.isEmptyInput) return false;
		return Input.GetButtonUp(inputName);
	}
	
	public override bool getButton()
	{
		if(this.isEmptyInput) return false;
		return Input.GetButton(inputName);
	}
}
