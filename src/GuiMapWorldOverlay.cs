/*
 * A flat world map. Opening it hides all map buttons, then gives one button to each "world" group
 * location whose LOCATION achievement is unlocked, reusing idle buttons or creating new ones.
 * Clicking a location fills the travel panel and stores the location id on btnTravel. QuickTravel
 * asks for confirmation unless the player is in combat, and QuickTravelConfirm travels to the id
 * held on btnTravel. Buttons are kept in listButtons and reused across openings, and a button's
 * enabled state marks it as in use.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuiMapWorldOverlay : SimpleEventHandler, ContainerListener
{
	public SimpleGUIMesh mapElem;
	public SimpleText txtLoc;
	public SimplePushButton btnTravel;
	public SimpleGUIContainer mapContainer;
	public SimpleGUIContainer travelContainer;
	public SimpleGUIElement elemBottomBar;
	public Material btnMat;
	public Texture mapTexture;
	
	protected List<SimplePushButton> listButtons = new List<SimplePushButton>();
	
	void Start () {
		mapContainer = (SimpleGUIContainer)GetComponent(typeof(SimpleGUIContainer));
		if (mapContainer!=null) {
			mapContainer.setContainerListener(this);
		}
	}
	
	public void preShowContents(SimpleGUIContainer container) {
		updateContents();
		MyGameMgr.getInstance().configPostGuiCamWorldMap();
	}
	
	public void postShowContents(SimpleGUIContainer container) {
		elemBottomBar.hide(true);
	}
	
	public void preHideContents(SimpleGUIContainer container) {
		MyGameMgr.getInstance().configPostGuiCamPlayer();
		elemBottomBar.show(true);
	}
	
	public void selectionChanged(SimpleGUIContainer container) {
	}
	
	protected void updateContents() {
		// Hiding every button first makes them all available to getNextMapButton during the
		// rebuild.
		reset();
		travelContainer.hide(true);
		
		List<LocationDef> listLocationDefs = LocationDefMgr.getLocationDefsByGroupId("world");
		
		foreach (LocationDef loc in listLocationDefs) {
			string achName = AchievementMgr.getAchievementUniqueId(AchievementMgr.AchType.LOCATION,loc.id);
			if (GameActorPlayer.instance.achievementMgr.verifyAchievement(achName)) {
				SimplePushButton btn = getNextMapButton();
				btn.setLabelText(loc.getText());
				btn.relPos = calcGuiMapPos(loc.mapPos);
				// Shown right away, so the next getNextMapButton call will not return this same
				// button.
				btn.show(true);
				btn.elemData2 = loc.id;
			}
		}
	}
	
	public override void onEvent(SimpleGUIElement elem) {
		if (elem.elemData1=="MoveMap") {
			travelContainer.hide(true);
		} else if (elem.elemData1=="QuickTravel") {
			if (!GameActorPlayer.instance.isInCombat()) {
				// Reads the id stored when a location was clicked, not the id of the QuickTravel
				// element.
				LocationDef def = LocationDefMgr.getLocationDef(btnTravel.elemData2);
				GuiConfirmDialog.instance.showConfirmDialog(this, false, "Travel to " + def.getText(), "QuickTravelConfirm", btnTravel.elemData2, "QuickTravelCancel", string.Empty, 1f);
			} else {
				Debug.Log ("Cant quick travel when in combat");
			}
		} else if (elem.elemData1=="QuickTravelConfirm") {
			LocationDef def = LocationDefMgr.getLocationDef(btnTravel.elemData2);
			MyGameMgr.getInstance().travelToLocation(def);
		} else if (elem.elemData1=="QuickTravelCancel") {
			travelContainer.hide(false);	
		} else {
			LocationDef def = LocationDefMgr.getLocationDef(elem.elemData2);
			if (def != null) {
				txtLoc.setText(def.getText());	
				btnTravel.elemData2 = def.id;
				travelContainer.show(false);
			}
		}
	}
	
	protected void reset() {
		foreach (SimplePushButton btn in listButtons) {
			btn.hide(true);
			// Idle buttons get order 99999 so they sort after the ones in use.
			btn.containerOrder = 99999;
		}
	}
	
	/// <summary>
	/// Returns the first disabled button with its order reset to 0. If every button is in use, it
	/// builds a new centre-anchored 0.8x0.8 button with a label on the right, adds it to the
	/// container, registers it with SimpleGUI and keeps it in listButtons.
	/// </summary>
	public SimplePushButton getNextMapButton() {
		foreach (SimplePushButton btn in listButtons) {
			if (!btn.isEnabled) {
				btn.containerOrder = 0;
				return btn;
			}
		}
		GameObject obj = new GameObject("MapButton");
		SimplePushButton btn2 = obj.AddComponent<SimplePushButton>();
		btn2.guiLayer = mapContainer.guiLayer;
		btn2.anchorPoint = SimpleGUIElement.AnchorPoint.CENTER;
		btn2.useAutoLayout = false;
		btn2.mat = btnMat;
		btn2.size = new Vector2(0.8f,0.8f);
		// Sends the button's events to this object's onEvent.
		btn2.objHandler = this.gameObject;
		btn2.textLabel = SimpleText.create("Loc", true, SimpleGUI.TextStyle.TextStyle1);
		btn2.textLabel.transform.parent = transform;
		btn2.textLabel.labelPos = SimpleGUIElement.LabelPos.RIGHT;
		btn2.init();
		
		mapContainer.addChildElement(btn2);
		
		SimpleGUI.instance.notifyGuiObject(obj);
		
		listButtons.Add(btn2);
		return btn2;
	}
	
	public Vector2 calcGuiMapPos(Vector2 relMapPos) {
		return new Vector2(relMapPos.x*(mapElem.r.getWidth()/Screen.width),(1f-relMapPos.y)*(mapElem.r.getHeight()/Screen.height));
	}
}
