/*
 * Opens the inventory by showing only the elements with the configured tags. When setPauseState is
 * on, it also pauses or unpauses the game to match pauseState, except in the intro scene.
 */
using UnityEngine;

[AddComponentMenu("BtnShowInventory")]
// This button shows the inventory window
public class BtnShowInventory : BtnManageTaggedElements
{
	public BtnShowInventory ()
	{
	}



    void Awake()
    {
        // Copies the inspector tag array into the tags collection that showOnlyElementsWithTags
        // takes.
        for (int c = 0; c < tagsToShow.Length; c++)
        {
            tags.Add(tagsToShow[c]);
        }
        
    }


    public override void onEvent(SimpleGUIElement elem)
    {
				if (GameActorPlayer.instance.currentScene == "wasteland_intro2") {
						return; // no inventory during intro!
				}
        SimpleGUI.instance.showOnlyElementsWithTags(tags);
        if (setPauseState)
        {
            // Pause if not already paused
            if (pauseState)
            {
                // The paused check keeps pause and unpause from being called twice in a row.
                if (!GameMgr.instance.isGamePaused())
                {
                    GameMgr.instance.pauseGame();
                }
            }
            else
            {
                // Unpause if already paused 
                if (GameMgr.instance.isGamePaused())
                {
                    GameMgr.instance.unpauseGame();
                }
            }
        }
    }
}
