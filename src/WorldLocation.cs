/*
 * When the player enters this trigger, a discovery is logged the first time only, and msgEnter is
 * logged on every entry. The discovery is tracked as a LOCATION achievement keyed by locationId,
 * so the message shows only while that achievement is not yet held.
 */
using UnityEngine;

public class WorldLocation : MonoBehaviour 
{
	public string msgEnter;
	public string locationId;

	void Start() 
	{
	}
	
	void OnTriggerEnter(Collider other) 
	{
		// Colliders on any other layer, enemies included, are ignored.
		if (other.gameObject.layer!=MyGameMgr.LAYER_PLAYER) {
			return;
		}
		
		// report location to player
		if (Util.isValid(locationId) && !GameActorPlayer.instance.achievementMgr.verifyAchievement(AchievementMgr.getAchievementUniqueId(AchievementMgr.AchType.LOCATION, locationId))) {
			GameActorPlayer.instance.achievementMgr.ensureAchievement(AchievementMgr.getAchievementUniqueId(AchievementMgr.AchType.LOCATION, locationId));
			GameEventLog.instance.onGameEvent("Discovered Location:\n" + LocationDefMgr.getLocationDef(locationId).getText());
		}
		
		// raw message
		if (Util.isValid(msgEnter)) {
			GameEventLog.instance.onGameEvent(msgEnter);
		}
	}
	
}
