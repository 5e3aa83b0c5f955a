/*
 * Attaches a vial to the player's right spell mount point when the cutscene starts and destroys it
 * when the cutscene completes. The start call must come first, since only it creates objVial.
 */
using UnityEngine;

public class MagicPoolCutSceneHandler : MonoBehaviour {
	
	public GameObject objVialPrefab;
	protected GameObject objVial;
	
	public MagicPoolCutSceneHandler() {
	}
	
	public void notifyCutSceneStart() {
		objVial = Instantiate(objVialPrefab) as GameObject;
		objVial.transform.parent = GameActorPlayer.instance.getGameModel().getMountPointByName(GameModel.MOUNT_RIGHT_SPELL);
		// Zeroing the local position and rotation seats the vial exactly on the mount point.
		objVial.transform.localPosition = Vector3.zero;
		objVial.transform.localRotation = Quaternion.identity;
		MountInfo.configureIfExists(objVial);
	}
	
	public void notifyCutSceneComplete() {
		Destroy(objVial);
	}
}
