/*
 * Activates its gate when the player, or a world object with a rigidbody of mass 15 or more,
 * enters while the gate is closed. Gate conditions and locks still apply.
 */
using UnityEngine;

public class GateTrigger : MonoBehaviour
{
	public Gate gate;
	
	void Start () {
	
	}

	//
	// switch this for Moc Gate - player doesn't fall off gate
	//
	void OnTriggerEnter(Collider other){
		if (other.gameObject.layer == MyGameMgr.LAYER_PLAYER) {
			if (!gate.isOpen){
				gate.onActivate();
			}
		}else if (other.gameObject.layer == MyGameMgr.LAYER_WORLD_OBJECT) {
			if (other.gameObject.rigidbody != null && other.gameObject.rigidbody.mass >= 15f) {
				if (!gate.isOpen){
					gate.onActivate();
				}
			}
		}		

	}

	private void onActivate(){
		if (!gate.isOpen){
			gate.onActivate();
		}
	}
}
