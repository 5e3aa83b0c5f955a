// Stands in for the iTween tweening library (Hash, CameraFadeAdd, CameraFadeTo, PunchRotation): after the delay it sets the asked value at once instead of animating, and sends onstart/oncomplete on time.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	static GameObject cameraFade;

	Hashtable args;
	string type;
	bool realTime, started;
	float begin;
	Quaternion restRotation;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	// A full-screen GUITexture with the given texture, fully transparent, at the given depth.
	public static GameObject CameraFadeAdd(Texture2D texture, int depth)
	{
		if (cameraFade != null) return cameraFade;
		cameraFade = new GameObject("iTween Camera Fade");
		cameraFade.transform.position = new Vector3(0.5f, 0.5f, depth);
		GUITexture g = cameraFade.AddComponent<GUITexture>();
		g.texture = texture;
		g.color = new Color(0.5f, 0.5f, 0.5f, 0f);
		g.pixelInset = new Rect(0f, 0f, Screen.width, Screen.height);
		return cameraFade;
	}

	// Sets the camera fade's alpha to "amount".
	public static void CameraFadeTo(Hashtable args) { if (cameraFade != null) launch(cameraFade, "fade", args); }

	// Turns the target by "amount" (degrees) and turns it back when the punch is over.
	public static void PunchRotation(GameObject target, Hashtable args) { launch(target, "punchrotation", args); }

	static void launch(GameObject target, string type, Hashtable args)
	{
		iTween t = target.AddComponent<iTween>();
		t.type = type;
		t.args = args;
		t.realTime = args.Contains("ignoretimescale") && (bool)args["ignoretimescale"];
		t.begin = t.clock();
	}

	float clock() { return realTime ? Time.realtimeSinceStartup : Time.time; }

	float number(string key, float fallback) { return args.Contains(key) ? Convert.ToSingle(args[key]) : fallback; }

	void Update()
	{
		float elapsed = clock() - begin, delay = number("delay", 0f);
		if (!started && elapsed >= delay) {
			started = true;
			if (type == "fade") {
				Color c = guiTexture.color;
				c.a = number("amount", 0f);
				guiTexture.color = c;
			} else {
				restRotation = transform.localRotation;
				transform.localRotation = restRotation * Quaternion.Euler((Vector3)args["amount"]);
			}
			send("onstart", "onstarttarget");
		}
		if (started && elapsed >= delay + number("time", 1f)) {
			if (type == "punchrotation") transform.localRotation = restRotation;
			Destroy(this);
			send("oncomplete", "oncompletetarget");
		}
	}

	void send(string key, string targetKey)
	{
		if (!args.Contains(key)) return;
		GameObject target = args.Contains(targetKey) ? (GameObject)args[targetKey] : gameObject;
		if (target != null) target.SendMessage((string)args[key], SendMessageOptions.DontRequireReceiver);
	}
}
