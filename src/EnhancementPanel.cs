using UnityEngine;

/// <summary>
/// Shows an item's enhancements as pooled GUI objects in a fixed row of slots and lets the player
/// destroy one. showEnhancements fills or clears the slots, first returning any objects already
/// placed to ObjectPoolMgr. Selecting a slot that holds an enhancement opens GuiConfirmDialog with
/// this panel as the handler. The dialog's OK button carries "DestroyEnhancementConfirm", which
/// comes back through onEvent; there the still-selected slot's index picks the enhancement to
/// remove, and the inventory view is refreshed.
/// </summary>
public class EnhancementPanel : SimpleEventHandler, ContainerListener
{
	public GuiInventoryEnhance guiEnhance;
	public SimpleText txt;
	
	protected SimpleGUIContainer myContainer;
	
	protected ItemInstance currentItem;
	
	public SimpleObject[] objEnhanceSlots;
	
	void Start ()
	{
		// Registers as listener of the sibling container so that selection changes reach
		// selectionChanged; without a container, no listener is set.
		myContainer = (SimpleGUIContainer)GetComponent (typeof(SimpleGUIContainer));
		if (myContainer != null) {
			myContainer.setContainerListener (this);
		}	
	}
	
	#region business logic		
	public void showEnhancements (ItemInstance item)
	{
		// A null item and an item whose def is not enhanceable both empty every slot.
		if (item == null) {
			clearInfo ();
		} else if (item.def.isEnhanceable () == false) {
			clearInfo ();
		} else {
			showInfo (item);
		}
		myContainer.layout ();
	}
	
	protected void clearInfo ()
	{
		for (int i = 0; i < objEnhanceSlots.Length; i++) {
			if (objEnhanceSlots [i].myObject != null) {
				ObjectPoolMgr.instance.returnObject (objEnhanceSlots [i].myObject);
			}
			objEnhanceSlots [i].setObject (null);
		}
		txt.setText (string.Empty);
		currentItem = null;
	}
	
	protected void showInfo (ItemInstance item)
	{
		currentItem = item;
		for (int i = 0; i < objEnhanceSlots.Length; i++) {
			if (objEnhanceSlots [i].myObject != null) {
				ObjectPoolMgr.instance.returnObject (objEnhanceSlots [i].myObject);
			}
			// Slots beyond the item's enhancement count are emptied; with 2 enhancements and 4
			// slots, slots 2 and 3 get null.
			if (i < item.listEnhancements.Count) {
				objEnhanceSlots [i].setObject (ObjectPoolMgr.instance.retrieveAutoObject (ItemDefMgr.RESOURCE_GUI_BASE + item.listEnhancements [i].defSrc.guiPrefabName));
			} else {
				objEnhanceSlots [i].setObject (null);
			}
		}
	}
	#endregion
	
	#region ContainerListener
	public void preShowContents (SimpleGUIContainer container)
	{
		refreshContents ();
	}

	public void selectionChanged (SimpleGUIContainer container)
	{
		if (container.getSelection () != null) {
			SimpleGUIElement selection = container.getSelection ();
			
			if (selection != null) {
				// The selected slot's elemInt serves as the index into the item's enhancement
				// list.
				int index = selection.elemInt;
				print ("remove enhancement index: " + index);
				if (currentItem != null && index < currentItem.listEnhancements.Count) {
					GuiConfirmDialog.instance.showConfirmDialog (this, false, "Destroy this enhancement?", null, "DestroyEnhancementConfirm", "Cancel", 1f);
				
				}
			}
		}
	}
	
	public override void onEvent (SimpleGUIElement elem)
	{
		if (elem.elemData1 == "DestroyEnhancementConfirm") {
			if (myContainer.getSelection () != null) {
				SimpleGUIElement selection = myContainer.getSelection ();
			
				if (selection != null) {
					int index = selection.elemInt;
					print ("remove enhancement index: " + index);
					if (index < currentItem.listEnhancements.Count) {
						currentItem.removeEnhancement (currentItem.listEnhancements [index]);
						guiEnhance.refreshContents();
					}
				}
			}
		}
	}
	#endregion
	
	public void refreshContents ()
	{
		
	}

	protected void reset ()
	{
		
	}

	public void preHideContents (SimpleGUIContainer container)
	{
	
	}

	public void postShowContents (SimpleGUIContainer container)
	{
	
	}
}
