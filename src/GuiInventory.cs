/*
 * Shows an Inventory's items as pooled SimpleObject elements in a SimpleGUIContainer, and acts as
 * that container's listener so it gets callbacks on show, hide and selection changes.
 * preShowContents resets the filter and calls refreshContents. refreshContents returns every
 * pooled element, adds an optional gold-bag element, then adds one element per item that has a GUI
 * prefab, in filtered order and, for the player's own inventory, in sorted order. selectionChanged
 * moves the animation and quantity label from the old selection to the new one, then calls the
 * virtual onSelect, which subclasses override to show details and action buttons. setInventory
 * must be called before the first refresh.
 */
using UnityEngine;
using System.Collections.Generic;


public class GuiInventory : SimpleEventHandler, ContainerListener
{
	public static float GOLD_FACTOR_BUY = 1f;
	/// <summary>
	/// Default multiplier returned by getGoldFactor and passed into the item info text; subclasses
	/// can override getGoldFactor to change it.
	/// </summary>
	public static float GOLD_FACTOR_SELL = 0.1f;
	/// <summary>
	/// Resource path handed to ObjectPoolMgr to get the model shown for the gold-bag element.
	/// </summary>
	public static string PREFAB_MONEYBAG = "itemsGui/Moneybag";

	public AudioClip clipSelect;
	public SimpleText txtBasicItemInfo;
	public SimpleText txtBasicItemInfo2;
	public SimpleGUIContainer filterContainer;
	public SimpleGUIContainer actionContainer;
	public SimpleGUIElement elemGold;
	public SimpleGUIElement elemPlayerWeight;
	public SimpleGUIElement elemPlayerArmor;
	public bool showGold = true;

	/// <summary>
	/// The element that is currently animated, kept so the next selection change can stop its
	/// animation and restore its quantity label.
	/// </summary>
	protected SimpleGUIElement currentSelection;
	protected SimpleGUIContainer myContainer;
	protected int nextObjectIndex;
	protected Inventory inventoryToDisplay;

	/// <summary>
	/// A value of -1 means no filter; otherwise refreshContents casts it to ItemType when
	/// filterIsType is set and to ItemCategory when it is not, and it is matched against each
	/// filter button's elemInt.
	/// </summary>
	protected int filterCategory;
	protected bool filterIsType;
	
	
	private void Start() 
	{
		// The listener must be registered here for the container to call selectionChanged and the
		// show and hide hooks on this object.
		myContainer = (SimpleGUIContainer)GetComponent(typeof(SimpleGUIContainer));
		if(myContainer != null) {
			myContainer.setContainerListener(this);
		}

		if(audio == null) {
			// Adds the component that the audio property returns, so that setting playOnAwake on
			// the next lines has a source to act on.
			gameObject.AddComponent<AudioSource>();
		}

		audio.playOnAwake = false;

		// Runs last, so subclass setup can rely on the container and the audio source being ready.
		onInit();
	}

	/// <summary>
	/// Reuses the single AudioSource, so a new select sound cuts off the one still playing.
	/// </summary>
	protected void playSelectSound() {

		audio.clip = clipSelect;
		audio.Play();
		
	}

	public virtual void onInit() {
	}

	public virtual float getGoldFactor() {
		return GOLD_FACTOR_SELL;
	}
	
	public void setInventory(Inventory inv) {
		this.inventoryToDisplay = inv;
	}

	public void setFilterCategory(int cat) {
		setFilterCategory(cat, false);
	}

	/// <summary>
	/// Only stores the filter; the list does not change until refreshContents runs.
	/// </summary>
	public void setFilterCategory(int cat, bool isType) {
		this.filterCategory = cat;
		this.filterIsType = isType;

		print("setFilter: " + cat);
	}

	/// <summary>
	/// Example: moving from element A to element B stops A's animation and gives A back its count
	/// label. B's scale is animated between 1.45 and 1, B starts rotating about the up axis, and
	/// B's label is cleared. Selecting the same element again skips all of this.
	/// </summary>
	public void selectionChanged(SimpleGUIContainer container) {

		print("GuiInventory " + gameObject.name + " selection changed to index: " + myContainer.getSelectionIndex());
		SimpleGUIElement newSelection = container.getSelection();

		if(newSelection == null) {
			if(currentSelection != null) {
				currentSelection.stopAnimation();
				updateItemLabel(currentSelection);
				currentSelection = null;
			}
		} else {
			if(newSelection != currentSelection) {
				if(currentSelection != null) {
					currentSelection.stopAnimation();
					updateItemLabel(currentSelection);
				}
				newSelection.animateScale(TransformAnimator.TransformOp.Animate, 1.45f * Vector3.one, Vector3.one, 0f, 0.5f);
				newSelection.animateRotation(Vector3.up, 90f, 0f, -1f, false);
				clearItemLabel(newSelection);
			}

			currentSelection = newSelection;
		}

		// An open confirm dialog is closed, because a later confirm event acts on whatever
		// currentSelection is at that point.
		if(GuiConfirmDialog.instance.isDialogEnabled()) {
			GuiConfirmDialog.instance.hide();
		}

		onSelect();
	}

	protected virtual void onSelect() {
	}

	/// <summary>
	/// Compares by reference and returns the position in getChildren order, or -1 when no element
	/// holds the item. The gold bag has null data and so never matches a real item.
	/// </summary>
	public int getItemIndex(ItemInstance item) {
		
		List<SimpleGUIElement> children = myContainer.getChildren();
		int index = 0;
		foreach(SimpleGUIElement s in children) {
			if(s.getDataObject() == item) {
				return index;
			}
			index++;
		}
		
		return -1;
	}

	public SimpleGUIElement getCurrentSelection() {
		return currentSelection;
	}

	/// <summary>
	/// Points every filter button under filterContainer at this inventory, so a button press
	/// filters this list.
	/// </summary>
	protected void configFilterTarget() {
		if(filterContainer != null) {
			BtnInventoryFilter[] btnFilters = filterContainer.GetComponentsInChildren<BtnInventoryFilter>();
			for(int i = 0; i < btnFilters.Length; i++) {
				btnFilters[i].guiInventoryToFilter = this;
			}
		}

	}

	/// <summary>
	/// Marks as active each filter button whose elemInt equals filterCategory. With the -1 set on
	/// show, only a button with elemInt -1 is matched.
	/// </summary>
	protected void updateActiveFilterElement() {
		if(filterContainer != null) {
			SimpleGUIElement[] btnFilters = filterContainer.GetComponentsInChildren<SimpleGUIElement>();
			for(int i = 0; i < btnFilters.Length; i++) {
				if(btnFilters[i].elemInt == filterCategory) {
					filterContainer.setActiveChild(btnFilters[i], false);
				}
			}
		}
	}

	public virtual void preShowContents(SimpleGUIContainer container) {
		configFilterTarget();

		if(filterContainer != null) {
			filterContainer.show(false);
		}

		// The filter is reset on every show, so the panel always opens showing all items.
		setFilterCategory(-1);
		refreshContents();
	}

	public virtual void preHideContents(SimpleGUIContainer container) {
		if(currentSelection != null) {
			currentSelection.stopAnimation();
			currentSelection = null;
		}
		
		// Pooled models are returned to ObjectPoolMgr before the GUI pool is reset, so that no
		// element still holds a model.
		clearAllSimpleObjects();
		myContainer.resetGuiPool(false);
	}

	/// <summary>
	/// Sorts equipped items first, then by def id. Example: A is equipped with id 7 and B is not,
	/// with id 3; B fails the first check and A passes the second, so the result is -1 and A comes
	/// first. Two unequipped items with ids 3 and 7 are ordered 3 and then 7. Equipped state is
	/// read from the player's inventory.
	/// </summary>
	public static int CompareItems(ItemInstance itemInstance1, ItemInstance itemInstance2) 
	{
		if(GameActorPlayer.instance.inventory.isEquipped(itemInstance2)) {
			return 1;
		}

		if(GameActorPlayer.instance.inventory.isEquipped(itemInstance1)) {
			return -1;
		}

		return itemInstance1.def.id.CompareTo(itemInstance2.def.id);
	}

	public virtual void onRefreshContents() {}

	public void refreshContents() {
		
		reset();
		// The gold bag gets containerOrder -1, which places it before the items, whose order
		// starts at 0.
		if(showGold && inventoryToDisplay.getGold() > 0) {
			SimpleObject newObj = getNextSimpleObject();
			newObj.setDataObject(null);
			newObj.setObject(ObjectPoolMgr.instance.retrieveAutoObject(PREFAB_MONEYBAG));
			newObj.containerOrder = -1;
			newObj.useAutoLayout = true;
			newObj.stopAnimation();
		}

		refreshGold();
		refreshPlayerWeight();
		refreshPlayerArmor();
		if(filterContainer != null) {
			
			if(InputHandler.inputMode == InputHandler.InputMode.CONTROLLER) {
				filterContainer.gameObject.tag = gameObject.tag;
			}
			filterContainer.show(false);
			updateActiveFilterElement();
		}

		List<ItemInstance> sortedItems = null;
		if(filterCategory < 0) {
			sortedItems = inventoryToDisplay.getAllItems();
		}
		else if(filterIsType) {
			sortedItems = inventoryToDisplay.getItemsByType((ItemDef.ItemType)filterCategory);
		}
		else {
			sortedItems = inventoryToDisplay.getItemsByCategory((ItemDef.ItemCategory)filterCategory);

		}

		// Sorting happens only for the player's own inventory, because CompareItems checks
		// equipped state there.
		if(GameActorPlayer.instance.inventory == inventoryToDisplay) {
			Util.InsertionSort(sortedItems, CompareItems);
		}

		int numItems = 0;
		foreach(ItemInstance item in sortedItems) {
			// Items without a GUI prefab are skipped and use no order number. Example: 50 gold,
			// then a potion and a prefab-less key gives bag -1 and potion 0, and the key is not
			// shown.
			if(item.hasGuiPrefab()) {
				SimpleObject newObj = getNextSimpleObject();
				newObj.setDataObject(item);
				updateItemLabel(newObj);

				newObj.setObject(item.getGuiPrefab());
				newObj.show(true);
				newObj.containerOrder = numItems;
				newObj.useAutoLayout = true;
				newObj.stopAnimation();
				// Equipped items get a highlight. The flag is set in both branches because pooled
				// elements may still carry an earlier state.
				if(inventoryToDisplay.isEquipped(item)) {
					newObj.setHightlight(true);
				}
				else {
					newObj.setHightlight(false);
				}

				numItems++;
			}


		}
		// Layout runs once after all elements have their containerOrder set.
		myContainer.layout();
		
		onRefreshContents();

	}
	
	/// <summary>
	/// Temporary field used only inside updateItemLabel; it is set back to null so no item
	/// reference is kept.
	/// </summary>
	ItemInstance itemScratch;
	
	/// <summary>
	/// Example: a quantity of 5 shows "5", while a quantity of 0 or 1 and the gold bag (null data)
	/// show an empty label.
	/// </summary>
	protected void updateItemLabel(SimpleGUIElement elem) {
		itemScratch = (ItemInstance)elem.getDataObject();
		if(itemScratch == null) {
			elem.setLabelText(string.Empty);
		}
		else {
			if(itemScratch.currentQuantity <= 1) {
				elem.setLabelText(string.Empty);
			}
			else {
				elem.setLabelText(itemScratch.currentQuantity.ToString());
			}
		}
		itemScratch = null;
		
	}
	/// <summary>
	/// Used on the newly selected element, so its count is hidden while it animates.
	/// </summary>
	protected void clearItemLabel(SimpleGUIElement elem) {
		elem.setLabelText(string.Empty);	
	}


	protected SimpleObject getNextSimpleObject() {
		return (SimpleObject)myContainer.getGuiPoolElement();
	}

	/// <summary>
	/// The displayed model goes back to ObjectPoolMgr first; then the model, data and label are
	/// detached so the element can be reused empty.
	/// </summary>
	protected void clearSimpleObject(SimpleObject simpleObj) {

		if(simpleObj.myObject != null) {
			ObjectPoolMgr.instance.returnObject(simpleObj.myObject);
		}

		simpleObj.setObject(null);
		simpleObj.setDataObject(null);
		simpleObj.setLabelText(string.Empty);
	}

	public void clearAllSimpleObjects() {

		// Walks the whole GUI pool, not only the visible children, so every pooled model is
		// returned.
		List<ObjectPoolEntry> entries = myContainer.getGuiObjectPool();
		foreach(ObjectPoolEntry entry in entries) {
			SimpleObject simpleObj = entry.obj.GetComponent<SimpleObject>();
			clearSimpleObject(simpleObj);
		}
	}

	public void reset() {
		clearAllSimpleObjects();
		myContainer.resetGuiPool();
	}

	public void showItemInfo(ItemInstance item) {
		if(item == null) {
			txtBasicItemInfo.setText(string.Empty);
		}
		else {
			// The price part of the text uses getGoldFactor, so an override changes how item value
			// is shown.
			txtBasicItemInfo.setText(item.getBasicItemInfo(getGoldFactor()) + item.getOtherItemInfo());
		}
		txtBasicItemInfo.show(false);
	}

	protected void refreshGold() {
		if(elemGold != null) {
			// The amount comes from the virtual getGoldToShow, which by default is the player's
			// gold, not the displayed inventory's.
			elemGold.getTextElement().setText(string.Empty + getGoldToShow());
			elemGold.show(false);
		}
	}

	protected virtual int getGoldToShow() {
		return GameActorPlayer.instance.inventory.getGold();
	}
	
	protected void refreshPlayerArmor() {
		if(elemPlayerArmor != null) {
			elemPlayerArmor.getTextElement().setText("Armor: " + GameActorPlayer.instance.getPassiveArmorRating());
			elemPlayerArmor.show(false);
		}
	}

	protected void refreshPlayerWeight() {
		if(elemPlayerWeight != null) {
			// Example text: "Weight: 42/100", the inventory's total weight over the player's
			// maximum.
			elemPlayerWeight.getTextElement().setText("Weight: " + GameActorPlayer.instance.inventory.getTotalWeight() + "/" + GameActorPlayer.instance.getMaxWeight());
			elemPlayerWeight.show(false);
		}
	}


	public virtual void hideItemInfo() {
		txtBasicItemInfo.setText(string.Empty);
		txtBasicItemInfo2.setText(string.Empty);
		if(actionContainer != null) {
			// Removes the action buttons that onSelect added, so the next selection starts with
			// none.
			actionContainer.clearChildren(true, SimpleGUI.instance.transform);
		}

		if(filterContainer != null) {
			filterContainer.show(false);
		}
	}
	
	public override void onEvent(SimpleGUIElement elem)
	{
	}

	public virtual void postShowContents(SimpleGUIContainer container) {}


	/// <summary>
	/// Removes one element without a full refresh. Example: if the removed element is at x=2 and
	/// the next one is at x=3, the shift is 1, and every later element moves left by 1 and
	/// recalculates its screen rect. The single shift taken from the first gap assumes even spacing
	/// along x.
	/// </summary>
	protected void removeElement(SimpleGUIElement elemToRemove) {
		List<SimpleGUIElement> children = myContainer.getChildren();
		
		bool startRemove = false;
		float left = 0f;
		float shift = 0f;
		bool updateShift = false;
		foreach(SimpleGUIElement child in children) {


			if(child == elemToRemove) {
				startRemove = true;
				left = child.transform.position.x;
				SimpleObject so = (SimpleObject)child;
				clearSimpleObject(so);
				// The element's own GameObject also goes back to ObjectPoolMgr, after its model
				// has been returned by clearSimpleObject.
				ObjectPoolMgr.instance.returnObject(so.gameObject);
			}
			else if(startRemove) {
				if(!updateShift) {
					updateShift = true;
					shift = child.transform.position.x - left;
				}
				child.transform.position = new Vector3(child.transform.position.x - shift, child.transform.position.y, child.transform.position.z);
				child.calcScreenRect();
			}
		}

		// Removing after the loop avoids changing the list while foreach is enumerating it, which
		// would throw.
		children.Remove(elemToRemove);
	}
	


}
