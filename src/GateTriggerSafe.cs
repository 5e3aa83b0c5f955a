/*
 * Activates the gate when the player enters. When unlockIfLocked is set, it first sets any KeyLock
 * on the gate to Unlocked, so only the gate's conditions or debounce can stop it.
 */
using UnityEngine;

public class GateTriggerSafe : MonoBehaviour
{
	public Gate gate;
	public bool unlockIfLocked = true;
	
	void Start () {
	
	}

	//
	// switch this for Moc Gate - player doesn't fall off gate
	//
	void OnTriggerEnter(Collider other){
		if (other.gameObject.layer == MyGameMgr.LAYER_PLAYER) {
			if (!gate.isOpen){
				if (unlockIfLocked){
					KeyLock keyLock = gate.gameObject.GetComponent<KeyLock>();
					if (keyLock != null && keyLock.isLocked()){
						keyLock.lockLevel = KeyLock.LockLevel.Unlocked;
					}
				}
				gate.onActivate();
			}
		}
	}

	private void onActivate(){
		if (!gate.isOpen){
			gate.onActivate();
		}
	}
}
