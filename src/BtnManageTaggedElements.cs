/*
 * On each event, this asks SimpleGUI to show only the elements carrying one of the tags in
 * tagsToShow. If setPauseState is set, it then sets GameMgr's pause state to match pauseState.
 */
using UnityEngine;
using System.Collections.Generic;

// when hit, set which elements should be shown/are disabled in simpleGUI. Works like controlling the screenmanager

[AddComponentMenu("SimpleGUI/BtnManageTaggedElements")]
public class BtnManageTaggedElements : SimpleEventHandler 
{

	public string[] tagsToShow;
	
	protected List<string> tags = new List<string>();
	
	public bool setPauseState;
	
	public bool pauseState;
	

    
    /// <summary>
    /// The inspector array is copied into the list once at startup, so later edits to tagsToShow
    /// are not seen.
    /// </summary>
    void Awake()
    {
		for (int i = 0; i < tagsToShow.Length; ++i)
		{
			tags.Add(tagsToShow[i]);
		}
    }
	
	
	public override void onEvent (SimpleGUIElement elem)
	{
		
		SimpleGUI.instance.showOnlyElementsWithTags(tags);
		
		
		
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
