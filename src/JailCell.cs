/*
 * Every 10 seconds, while the player is inside this collider's bounds, a criminal player gains
 * reputation and has hunger set to 0. The cell is released through Jail once the player is no
 * longer criminal and the jail cell lock is still locked.
 */
using UnityEngine;
using System.Collections;

public class JailCell : MonoBehaviour
{
	// Use this for initialization
	void Start () {
		if (GameMgr.instance == null) return;

		StartCoroutine(updateJailCell());
	}
	
	IEnumerator updateJailCell(){
		while(true) {
			if (collider.bounds.Contains(GameActorPlayer.instance.myTransform.position)){
				if (GameActorPlayer.instance.isCriminal()) {
					// The gain is 300 minus current reputation, capped at 25. At reputation 290 it
					// is 10; at 100 it is 25.
					int modifyAmount = 300 - GameActorPlayer.instance.getReputation();
					if (modifyAmount > 25) {
						modifyAmount = 25;
					}
					GameActorPlayer.instance.modifyReputation(modifyAmount);
					GameActorPlayer.instance.setHungerLevel(0);
				}
				checkRelease();
			}
			yield return new WaitForSeconds(10);
		}
	}

	protected void checkRelease(){
		if (!GameActorPlayer.instance.isCriminal() && Jail.instance.cellLock.isLocked()){
			Jail.instance.onReleaseJail();
		}
	}
}
