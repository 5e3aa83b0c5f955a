/*
 * Opens the gate directly, with no condition or lock check, when the player or a world object of
 * mass 15 or more enters. It closes the gate when either of them leaves.
 */
using UnityEngine;
using System.Collections.Generic;

public class GateTriggerTemple : MonoBehaviour
{
	public Gate gate;
	
	void Start () {
	
	}

	protected List<GameObject> listTriggers = new List<GameObject>();

	void OnTriggerEnter(Collider other){
		if (other.gameObject.layer == MyGameMgr.LAYER_PLAYER) {
			if (!gate.isOpen){
				gate.open(true);
			}
		}else if (other.gameObject.layer == MyGameMgr.LAYER_WORLD_OBJECT) {
			if (other.gameObject.rigidbody != null && other.gameObject.rigidbody.mass >= 15f) {
				if (!gate.isOpen){
					gate.open(true);
				}
			}
		}
	}
	
	//
	// switch this for Moc Gate - player doesn't fall off gate
	//
	void OnTriggerExit(Collider other){
		// Any qualifying exit closes the gate, even if another qualifying body is still inside the
		// volume.
		if (other.gameObject.layer == MyGameMgr.LAYER_PLAYER) {
			if (gate.isOpen){
				gate.close(true);
			}
		}else if (other.gameObject.layer == MyGameMgr.LAYER_WORLD_OBJECT) {
			if (other.gameObject.rigidbody != null && other.gameObject.rigidbody.mass >= 15f) {
				if (gate.isOpen){
					gate.close(true);
				}
			}
		}
	}
}
