/*
 * Loads the scene named levelToLoad when a collider on the player layer enters this trigger.
 */
using UnityEngine;

public class LevelTrigger : MonoBehaviour
{
	public string levelToLoad;

	
	// Use this for initialization
	void Start ()
	{
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.layer != MyGameMgr.LAYER_PLAYER)
			return;
		Application.LoadLevel(levelToLoad);
	}
}
