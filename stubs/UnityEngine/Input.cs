// Stand-in for UnityEngine.Input: touches, mouse, keys, buttons, axes and joystick names come from state the host or a test sets
// before a frame (setTouches, setMouseButton, setKey, setButton, setAxis, setJoystickNames, mousePosition). "Down"/"Up" answer
// true in the first frame after the state changed.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }

		public Touch(int fingerId, Vector2 position, TouchPhase phase, Vector2 deltaPosition = default(Vector2), int tapCount = 1) : this()
		{
			this.fingerId = fingerId;
			this.position = position;
			this.phase = phase;
			this.deltaPosition = deltaPosition;
			this.tapCount = tapCount;
		}
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Mouse0 = 323, Mouse1, Mouse2
	}

	public class Input
	{
		static Touch[] touchList = new Touch[0];
		static string[] joystickNames = new string[0];
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		// Held now / held during the previous frame, for keys ("k:"), buttons ("b:") and mouse buttons ("m:").
		static readonly HashSet<string> held = new HashSet<string>(), heldBefore = new HashSet<string>();

		public static Vector3 mousePosition { get; set; }

		public static void setTouches(params Touch[] touches) { touchList = touches ?? new Touch[0]; }
		public static void setJoystickNames(params string[] names) { joystickNames = names ?? new string[0]; }
		public static void setAxis(string axisName, float value) { axes[axisName] = value; }
		public static void setKey(KeyCode key, bool down) { set("k:" + key, down); }
		public static void setButton(string buttonName, bool down) { set("b:" + buttonName, down); }
		public static void setMouseButton(int button, bool down) { set("m:" + button, down); }
		static void set(string id, bool down) { if (down) held.Add(id); else held.Remove(id); }

		public static Touch[] touches { get { return (Touch[])touchList.Clone(); } }
		public static int touchCount { get { return touchList.Length; } }
		public static Touch GetTouch(int index) { return touchList[index]; }
		public static string[] GetJoystickNames() { return (string[])joystickNames.Clone(); }

		/// <summary>
		/// An axis that was never set reads 0 here, while Unity throws an ArgumentException for an
		/// axis name its input settings do not define.
		/// </summary>
		public static float GetAxis(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0f; }
		/// <summary>
		/// Same value as GetAxis, with no smoothing on either, while in Unity GetAxis smooths
		/// keyboard and joystick input and only GetAxisRaw gives the raw value.
		/// </summary>
		public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }

		public static bool GetKey(KeyCode key) { return held.Contains("k:" + key); }
		public static bool GetKeyDown(KeyCode key) { return pressed("k:" + key); }
		public static bool GetKeyUp(KeyCode key) { return released("k:" + key); }
		/// <summary>
		/// A button name that was never set reads as not held, while Unity throws an
		/// ArgumentException for a button its input settings do not define.
		/// </summary>
		public static bool GetButton(string buttonName) { return held.Contains("b:" + buttonName); }
		public static bool GetButtonDown(string buttonName) { return pressed("b:" + buttonName); }
		public static bool GetButtonUp(string buttonName) { return released("b:" + buttonName); }
		public static bool GetMouseButton(int button) { return held.Contains("m:" + button); }
		public static bool GetMouseButtonDown(int button) { return pressed("m:" + button); }
		public static bool GetMouseButtonUp(int button) { return released("m:" + button); }

		static bool pressed(string id) { return held.Contains(id) && !heldBefore.Contains(id); }
		static bool released(string id) { return !held.Contains(id) && heldBefore.Contains(id); }

		internal static void endFrame() { heldBefore.Clear(); heldBefore.UnionWith(held); }

		internal static void reset()
		{
			touchList = new Touch[0];
			joystickNames = new string[0];
			axes.Clear(); held.Clear(); heldBefore.Clear();
			mousePosition = Vector3.zero;
		}
	}
}
