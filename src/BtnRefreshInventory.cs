/*
 * Refreshes the contents of the linked GuiInventory whenever its event fires.
 */
using UnityEngine;

public class BtnRefreshInventory : SimpleEventHandler {
	
	public GuiInventory inventoryToRefresh;
	
	
	private void Awake()
	{
	
	
	}
	
	
	 
	public override void onEvent (SimpleGUIElement elem)
	{	
		inventoryToRefresh.refreshContents();
		
		
	}
	

}
