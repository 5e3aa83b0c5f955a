/*
 * Callback shape for one touch event; SimpleGUI.processTouch matches it and joins the input
 * handler's touch handler list.
 */
using UnityEngine;

public delegate void ProcessTouchHandler(Vector2 pos, TouchPhase phase, int fingerId, int tapCount, Vector2 posDelta);
