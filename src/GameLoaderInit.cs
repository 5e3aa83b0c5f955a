using UnityEngine;

/// <summary>
/// Script of the GameLoader scene: starts play and loads the player's current scene through MyGameMgr,
/// which shows the progress bar while the level loads.
/// </summary>
public class GameLoaderInit : MonoBehaviour
{
	void Start()
	{
		// Set here, after this scene's own OnLevelWasLoaded, so the player fades in and links only in the level.
		MyGameMgr.globalState = MyGameMgr.GlobalState.PLAY;
		GameMgr.setRunUpdate(true);
		MyGameMgr.getInstance().loadScene(GameActorPlayer.instance.currentScene);
	}
}
