/*
 * On each event, this shows every listed element that is disabled and hides every listed element
 * that is enabled. If setPauseState is set, it then moves GameMgr's pause state toward pauseState.
 */
using UnityEngine;


// Shows and hides elements by their handles.
// Can also do a pause state.

[AddComponentMenu("SimpleGUI/BtnManageElements")]
public class BtnManageElements : SimpleEventHandler 
{

	public SimpleGUIElement[] elementsToShow;
	
	public SimpleGUIElement[] elementsToHide;
	
	public bool setPauseState;
	
	public bool pauseState;
	

    
    void Start()
    {
		
		
    }
	
	
	public override void onEvent (SimpleGUIElement elem)
	{
		
		for (int i = 0; i < elementsToShow.Length; ++i)
		{
			if (!elementsToShow[i].isEnabled)
			{
				elementsToShow[i].show(false);
			}
		}
		
		for (int i = 0; i < elementsToHide.Length; ++i)
		{
			if (elementsToHide[i].isEnabled)
			{
				elementsToHide[i].hide(false);
			}
		}
		
		
		
		// Pause changes only when the current state differs, so pauseGame or unpauseGame is never
		// called on a state that already matches.
		if(setPauseState)
		{
			if(pauseState)
			{
				if(!GameMgr.instance.isGamePaused())
				{
					GameMgr.instance.pauseGame();
				}
			}
			
			else if(GameMgr.instance.isGamePaused()) 
			{
				GameMgr.instance.unpauseGame();
			}
		}
		
		
	}
	
	
	
}
