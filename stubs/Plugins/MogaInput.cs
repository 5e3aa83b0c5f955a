// Stands in for the MOGA controller plug-in (MogaInput): no controller is connected, so axes read 0 and no button is held, pressed or released.
using System.Collections.Generic;
using UnityEngine;

public class MogaInput : MonoBehaviour
{
	static readonly Dictionary<string, int> axes = new Dictionary<string, int>();
	static readonly Dictionary<string, int> buttons = new Dictionary<string, int>();

	public static void RegisterInputAxis(string name, int axis) { axes[name] = axis; }
	public static void RegisterInputButton(string name, int keyCode) { buttons[name] = keyCode; }

	public static float GetAxis(string name) { return 0f; }
	public static bool GetButton(string name) { return false; }
	public static bool GetButtonDown(string name) { return false; }
	public static bool GetButtonUp(string name) { return false; }
}
