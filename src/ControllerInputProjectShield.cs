/*
 * Supplies the Unity Input Manager names for another Android controller layout. initializeInput
 * fills a static table once per run, keyed by the string form of each InputHandler.ControllerInput
 * member. initialize stores the looked-up name as inputName, so initializeInput must run first or
 * the lookup throws KeyNotFoundException. The class overrides no read methods, so reads go through
 * the ControllerInputInfo members it inherits.
 */
using System.Collections.Generic;
using UnityEngine;

public class ControllerInputProjectShield : ControllerInputInfo
{
	protected static bool initialized = false;
	protected static Dictionary<string, string> mapInput = new Dictionary<string, string>();
	
	public override void initialize (string name)
	{
		// Only the mapped name is kept; no abstract name is stored, unlike the classes that branch
		// on baseName.
		this.inputName = mapInput[name];
		
		// DpadY alone sets the base invert flag.
		if(name == InputHandler.ControllerInput.DpadY+"")
		{
			this.invert = true;
		}
	}
	public static void initializeInput()
	{
		if(initialized) return;
		ControllerInputProjectShield.initialized = true;
		
		mapInput[""+InputHandler.ControllerInput.LStickX] = "Horizontal";
		mapInput[""+InputHandler.ControllerInput.LStickY] = "Vertical";
		mapInput[""+InputHandler.ControllerInput.RStickX] = "Axis3";
		mapInput[""+InputHandler.ControllerInput.RStickY] = "Axis4";
		// The D-pad and both triggers are plain axes in this layout, so no button-based D-pad
		// handling is needed.
		mapInput[""+InputHandler.ControllerInput.DpadX] = "Axis5";
		mapInput[""+InputHandler.ControllerInput.DpadY] = "Axis6";
		mapInput[""+InputHandler.ControllerInput.LTrigger] = "Axis7";
		mapInput[""+InputHandler.ControllerInput.RTrigger] = "Axis8";
		
		mapInput[""+InputHandler.ControllerInput.LBumper] = "Button6";
		mapInput[""+InputHandler.ControllerInput.RBumper] = "Button7";
		
		mapInput[""+InputHandler.ControllerInput.BtnUp] = "Button4";
		mapInput[""+InputHandler.ControllerInput.BtnDown] = "Button0";
		mapInput[""+InputHandler.ControllerInput.BtnLeft] = "Button3";
		mapInput[""+InputHandler.ControllerInput.BtnRight] = "Button1";
		
		mapInput[""+InputHandler.ControllerInput.BtnBack] = "Unknown";
		mapInput[""+InputHandler.ControllerInput.BtnStart] = "Button11";
		mapInput[""+InputHandler.ControllerInput.BtnLStick] = "Button13";
		mapInput[""+InputHandler.ControllerInput.BtnRStick] = "Button14";
		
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
}
