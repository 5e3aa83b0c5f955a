/*
 * When the player enters, records a LOCATION achievement for locationId the first time and logs
 * "Discovered New Location" with the location's text. msgEnter, if set, is logged on every entry.
 */
using UnityEngine;

public class WorldRegion : MonoBehaviour 
{
	public string msgEnter;
	public string locationId;
	
	void Start() 
	{
	}
	
	void OnTriggerEnter(Collider other) 
	{
		if (other.gameObject.layer!=MyGameMgr.LAYER_PLAYER) {
			return;
		}
		
		// report location to player
		if (Util.isValid(locationId) && !GameActorPlayer.instance.achievementMgr.verifyAchievement(AchievementMgr.getAchievementUniqueId(AchievementMgr.AchType.LOCATION, locationId))) {
			GameActorPlayer.instance.achievementMgr.ensureAchievement(AchievementMgr.getAchievementUniqueId(AchievementMgr.AchType.LOCATION, locationId));
			GameEventLog.instance.onGameEvent("Discovered New Location:\n" + LocationDefMgr.getLocationDef(locationId).getText());
		}
		
		// raw message
		if (Util.isValid(msgEnter)) {
			GameEventLog.instance.onGameEvent(msgEnter);
		}
	}
}
