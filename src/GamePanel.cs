using UnityEngine;

/// <summary>
/// Updates the in-game control panel each time its container is about to show. The attack button is
/// shown only when the player's primary equipment slot holds a weapon, and is hidden when that slot
/// is empty or holds anything else.
/// </summary>
public class GamePanel : MonoBehaviour, ContainerListener
{
	public SimpleGUIElement elemAttack;
	public SimpleGUIElement elemJump;
	public SimpleGUIElement elemMagic;
	
	private SimpleGUIContainer myContainer;
	
	void Start ()
	{
		myContainer = (SimpleGUIContainer)GetComponent (typeof(SimpleGUIContainer));
		if (myContainer != null) {
			myContainer.setContainerListener (this);
		}
	}
	
	#region ContainerListener
	public void preShowContents (SimpleGUIContainer container)
	{
		ItemInstance equipPrimary = GameActorPlayer.instance.inventory.getEquippedItem (Inventory.EquipSlot.PRIMARY);
		if (equipPrimary != null) {
			// The null check comes first so def is never read from a missing item.
			if (equipPrimary.def.isWeapon ()) {
				elemAttack.show (true);
			} else {
				elemAttack.hide (false);
			}
		} else {
			elemAttack.hide (false);
		}		
	}

	public void preHideContents (SimpleGUIContainer container)
	{
	
	}

	public void selectionChanged (SimpleGUIContainer container)
	{
	
	}

	public void postShowContents (SimpleGUIContainer container)
	{
	
	}
	#endregion
}
