/*
 * Whenever the player enters the trigger, shows msg for duration seconds, provided objMustBeActive
 * is unset or active.
 */
using UnityEngine;

public class WorldMessage : MonoBehaviour 
{
	public string msg;
	public GameObject objMustBeActive;
	public float duration = 3;
	
	void Start() 
	{
	}
	
	void OnTriggerEnter(Collider other) 
	{
		if (other.gameObject.layer!=MyGameMgr.LAYER_PLAYER) {
			return;
		}
		if (objMustBeActive!=null && !objMustBeActive.active) {
			return;
		}
		if (Util.isValid(msg)) {
			MyGameMgr.getInstance().showMessage(msg, duration);
		}
	}
}
