using UnityEngine;

/*
 * really horrible solution, but it works - ride restricted and plays nice with save/load
 */
public class DisableMounts : MonoBehaviour
{
	public static DisableMounts instance;

	void Awake(){
		instance = this;
	}

	void Start () {
		doCheck();
	}

	/// <summary>
	/// Runs once on Start; if the camera is in ride mode when this zone loads, it is forced to
	/// third person.
	/// </summary>
	protected void doCheck(){
		if (CameraMgr.instance.cameraModeId == CameraMgr.Mode.Ride){
			CameraMgr.instance.cameraModeId = CameraMgr.Mode.Third;
			GameEventLog.instance.onGameEvent("You can't ride here.");
		}
	}
}
