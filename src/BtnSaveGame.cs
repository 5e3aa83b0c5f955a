/*
 * Saves the game into the active slot, then shows a Game Saved message.
 */
using UnityEngine;

public class BtnSaveGame : SimpleEventHandler
{
    public BtnSaveGame()
    {
    }

    public override void onEvent(SimpleGUIElement elem)
    {
        GameState.saveGame(GameConfig.activeSlotIndex);
        MyGameMgr.getInstance().showMessage("Game Saved");
    }
}

// End of file
