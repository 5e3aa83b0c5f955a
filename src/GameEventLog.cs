using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shows game events ("LEVEL UP", quest updates, ...) one after another, each for its duration,
/// in the text element txtEvent.
/// </summary>
public class GameEventLog : MonoBehaviour {

	public static GameEventLog instance;

	public SimpleText txtEvent;
	public float defaultDuration = 2f;

	protected Queue<string> queueEvents = new Queue<string>();
	protected Queue<float> queueDurations = new Queue<float>();
	protected float timeHideEvent;

	public string currentEvent { get; protected set; }

	void Awake() {
		instance = this;
	}

	public void onGameEvent(string msg) {
		onGameEvent(msg, defaultDuration);
	}

	public void onGameEvent(string msg, float duration) {
		print("Game event: " + msg);
		queueEvents.Enqueue(msg);
		queueDurations.Enqueue(duration);
	}

	void Update() {
		// Real time, so events still run out while the game is paused.
		if (currentEvent != null && Time.realtimeSinceStartup < timeHideEvent) {
			return;
		}
		if (queueEvents.Count > 0) {
			currentEvent = queueEvents.Dequeue();
			timeHideEvent = Time.realtimeSinceStartup + queueDurations.Dequeue();
			if (txtEvent != null) {
				txtEvent.setText(currentEvent);
				txtEvent.show(true);
			}
		}
		else if (currentEvent != null) {
			currentEvent = null;
			if (txtEvent != null) {
				txtEvent.show(false);
			}
		}
	}
}
