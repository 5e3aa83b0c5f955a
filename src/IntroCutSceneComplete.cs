/*
 * When the intro cutscene finishes, sends the game to the "HouseStart" location, passing 0.5 to
 * the travel call.
 */
using UnityEngine;

public class IntroCutSceneComplete : MonoBehaviour {
	
	public IntroCutSceneComplete() {
	}

	public void notifyCutSceneComplete() {
		MyGameMgr.getInstance().travelToLocation(LocationDefMgr.getLocationDef("HouseStart"), 0.5f);
    }

    public void onFadeOutStart() {
    }

    public void onFadeOutComplete() {
    }
}
