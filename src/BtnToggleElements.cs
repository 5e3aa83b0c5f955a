using UnityEngine;


// toggles element show and visibility state. 
//Can control pause state, if pause state controls on you will need to hit this button twice to show and unpause
//simple elements

[AddComponentMenu("SimpleGUI/BtnToggleElements")]
public class BtnToggleElements : SimpleEventHandler 
{

	public SimpleGUIElement[] elements;
	
	public bool setPauseState;
	
	public bool pauseState;
	

    
    void Start()
    {
		
		
    }
	
	public override void onEvent (SimpleGUIElement elem)
	{
		
		for (int i = 0; i < elements.Length; ++i)
		{
			// Each element flips on its own, so mixed states stay mixed after a press.
			if (!elements[i].isEnabled)
			{
				elements[i].show(false);
			}
			else
			{
				elements[i].hide(false);
			}
			
		}
		
		
		
		
		// Pause is set to a fixed pauseState, not toggled, so repeated presses toggle elements but
		// keep one pause state.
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
