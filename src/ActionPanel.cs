/*
 * Slides a panel of action buttons into view and makes the button whose elemData2 equals the
 * player's equipped primary item id the active, auto-selected one. Each button's elemData2 is
 * saved to and loaded from a DataTable under a key built from its array index, so loading relies
 * on the same button order that saving used.
 */
using UnityEngine;

public class ActionPanel : BtnSwipeContainer
{
	public static string PROP_ELEMDATA2="data2";
	public SimpleGUIElement[] actionButtons;
	
	protected SimpleGUIContainer myContainer;
	
	private void Awake()
	{
		myContainer = gameObject.GetComponent<SimpleGUIContainer>();
		if (myContainer!= null)
			myContainer.relPos = posHidden;
	}
	
	
	protected override void onMoveToShown()
	{
		// Clear the previous selection first, so no button stays active when nothing is equipped
		// or no button matches.
		myContainer.setActiveChild(null, false);
		for (int i=0; i<actionButtons.Length; i++)
		{
			ItemInstance itemInst = GameActorPlayer.instance.inventory.getEquippedItem(Inventory.EquipSlot.PRIMARY);
			// If several buttons match, each one becomes active in turn, and the last match ends
			// up as autoSelectIndex.
			if (itemInst != null && actionButtons[i].elemData2==itemInst.def.id)
			{
				myContainer.setActiveChild(actionButtons[i], true);
				myContainer.autoSelectIndex = i;
				print("moveToShown select index: " + i);
			}
		}
	}
	
	protected string getDataId(int index)
	{
		return "ActionPanel." + index;
	}
	
	public void saveData(DataTable dt)
	{
		for (int i=0; i<actionButtons.Length; i++)
		{
			dt.setString(getDataId(i), actionButtons[i].elemData2);
		}
	}	
	
	public void loadData(DataTable dt)
	{
		for (int i=0; i<actionButtons.Length; i++)
		{
			actionButtons[i].elemData2 = dt.getString(getDataId(i), string.Empty);
		}
	}

}
