/*
 * Shows a 3D world map. Opening it switches the post-GUI camera to world-map mode, turns on the
 * world model and hides the bottom bar. It then decides which location buttons are visible from
 * the player's LOCATION achievements and moves the map so the marker sits on the nearest unlocked
 * location. Buttons arrive through addWorldLocButton. onHover and onSelect hit-test them with rays
 * from the post-GUI camera against their renderer bounds, doubled in size. Visibility works by
 * moving objects between the hidden and post-GUI layers. A confirmed quick travel hands the chosen
 * LocationDef to MyGameMgr.travelToLocation.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuiMapWorld3D : SimpleEventHandler, ContainerListener
{
	/// <summary>
	/// Base position of the world root; updateContents adds the recentering offset to it.
	/// </summary>
	public static Vector3 DEFAULT_WORLD_MAP_POS = new Vector3(0f,2000f,0f);
	/// <summary>
	/// Achievement granted each time a quick travel is confirmed from this map.
	/// </summary>
	public static string TUTORIAL_WORLD_MAP = "TutorialWorldMap";
	
	/// <summary>
	/// Assigned in Awake so it is set before other objects' Start methods run.
	/// </summary>
	public static GuiMapWorld3D instance;
	
	public GameObject objWorldRoot;
	public GameObject objPlayerMarker;
	public BtnDrag3DObject btnDrag;
	public SimpleGUIElement elemBackground;
	public SimpleText txtLoc;
	public SimplePushButton btnTravel;
	public SimpleGUIContainer mapContainer;
	public SimpleGUIContainer travelContainer;
	public SimpleGUIElement elemBottomBar;
	public Material btnMat;
	public Texture mapTexture;
	
	protected List<GuiButtonWorldLoc> listButtons = new List<GuiButtonWorldLoc>();
	
	void Awake() {
		instance = this;
	}
	
	void Start () {
		mapContainer = (SimpleGUIContainer)GetComponent(typeof(SimpleGUIContainer));
		if (mapContainer!=null) {
			mapContainer.setContainerListener(this);
		}
	}
	
	/// <summary>
	/// Duplicate registrations are ignored, so each button is processed once per loop.
	/// </summary>
	public void addWorldLocButton(GuiButtonWorldLoc btn) {
		if (!listButtons.Contains(btn)) {
			listButtons.Add(btn);
		}
	}
	
	public void preShowContents(SimpleGUIContainer container) {
		MyGameMgr.getInstance().configPostGuiCamWorldMap();
		GameUtil.setActiveState(objWorldRoot, true);
		updateContents();
		if (elemBackground!=null) {
			// The background moves to the hidden layer while the map is shown, and preHideContents
			// returns it to GUI0.
			elemBackground.gameObject.layer = MyGameMgr.LAYER_HIDDEN;
		}
		elemBottomBar.hide(true);
	}
	
	
	public void postShowContents(SimpleGUIContainer container) {
	}
	
	public void preHideContents(SimpleGUIContainer container) {
		MyGameMgr.getInstance().configPostGuiCamPlayer();
		GameUtil.setActiveState(objWorldRoot, false);
		if (elemBackground!=null) {
			elemBackground.gameObject.layer = MyGameMgr.LAYER_GUI0;
		}
		elemBottomBar.show(true);
	}
	
	public void selectionChanged(SimpleGUIContainer container) {
	}
	
	protected void updateContents() {
		travelContainer.hide(true);

		WorldLocation[] locs = (WorldLocation[])FindObjectsOfType(typeof(WorldLocation));
		
		// Taken from the local overlay, so a player outside the local region is measured from the
		// region's stored position.
		Vector3 playerPos = GuiMapLocalOverlay.instance.getPlayerMapWorldPos();
		
		// Picks the nearest WorldLocation whose achievement is unlocked. The distance test comes
		// first, so farther locations never cost an achievement lookup. Example: locations 10 and
		// 4 units away, with only the first unlocked, always yield the first, in either order.
		float distThreshold = 9999999f;
		float dist;
		WorldLocation wl = null;
		foreach (WorldLocation loc in locs) {
			dist = (Vector3.Distance(loc.transform.position, playerPos));
			if (dist < distThreshold) {
				string achName = AchievementMgr.getAchievementUniqueId(AchievementMgr.AchType.LOCATION, loc.locationId);
				if (GameActorPlayer.instance.achievementMgr.verifyAchievement(achName)) {
					distThreshold = dist;
					wl = loc;
				}
			}
		}
		// With no unlocked location, the marker is hidden and the map is not moved.
		if (wl==null) {
			GameUtil.setLayerRecursively(objPlayerMarker, MyGameMgr.LAYER_HIDDEN);
		} else {
			GameUtil.setLayerRecursively(objPlayerMarker, MyGameMgr.LAYER_POST_GUI);
		}
		
		foreach (GuiButtonWorldLoc btn in listButtons) {
			string achName = AchievementMgr.getAchievementUniqueId(AchievementMgr.AchType.LOCATION, btn.locationId);
			if (GameActorPlayer.instance.achievementMgr.verifyAchievement(achName)) {
				GameUtil.setLayerRecursively(btn.gameObject, MyGameMgr.LAYER_POST_GUI);
				
				if (wl!=null && btn.locationId == wl.locationId) {
					// The marker sits on the matching button, offset 0.05 on z.
					objPlayerMarker.transform.position = btn.transform.position + new Vector3(0f,0f,0.05f);
					// Only the horizontal offset from the marker to the root is kept. Example:
					// root (0, 2000, 0) and marker (3, 1999, 5) give diff (-3, 0, -5), so the root
					// moves to (-3, 2000, -6).
					Vector3 diff = objWorldRoot.transform.position - objPlayerMarker.transform.position;
					diff.y = 0f;
					objWorldRoot.transform.position = DEFAULT_WORLD_MAP_POS + diff + new Vector3(0f,0f,-1.0f);
					
					// The drag control's destination is set to the new position.
					btnDrag.setDestPos(objWorldRoot.transform.position);
				}
			} else {
				Debug.Log("unfound location: " + achName);
				GameUtil.setLayerRecursively(btn.gameObject, MyGameMgr.LAYER_HIDDEN);
			}
		}
	}
	
	/// <summary>
	/// elemData1 names the action, and elemData2 carries the location id from the confirm dialog or
	/// the clicked element.
	/// </summary>
	public override void onEvent(SimpleGUIElement elem) {
		if (elem.elemData1=="MoveMap") {
			travelContainer.hide(true);
		} else if (elem.elemData1=="QuickTravelConfirm") {
			GameActorPlayer.instance.achievementMgr.ensureAchievement(TUTORIAL_WORLD_MAP);
			LocationDef def = LocationDefMgr.getLocationDef(elem.elemData2);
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
	
	public void onHover(Vector2 pos) {
		foreach (GuiButtonWorldLoc btn in listButtons) {
			if (btn.gameObject.layer!=MyGameMgr.LAYER_HIDDEN) {
				Bounds bounds = btn.btnMesh.renderer.bounds;
				// Doubles the extent around the same centre to give a larger touch target.
				bounds.size *= 2f;
				if (bounds.IntersectRay(MyGameMgr.getInstance().getPostGuiCam().ScreenPointToRay(new Vector3(pos.x,pos.y,0.1f)))) {
					btn.renderer.material.color = Color.black;	
				} else {
					btn.renderer.material.color = Color.white;		
				}
			}
		}
	}
	
	public void onSelect(Vector2 pos, int fingerId) {
		foreach (GuiButtonWorldLoc btn in listButtons) {
			// Hidden buttons are skipped, so locked locations cannot be selected.
			if (btn.gameObject.layer!=MyGameMgr.LAYER_HIDDEN) {
				Bounds bounds = btn.btnMesh.renderer.bounds;
				bounds.size *= 2f;
				if (bounds.IntersectRay(MyGameMgr.getInstance().getPostGuiCam().ScreenPointToRay(new Vector3(pos.x,pos.y,0.1f)))) {
					if (GameActorPlayer.instance.canFastTravel()) {
						LocationDef def = LocationDefMgr.getLocationDef(btn.locationId);
						if (def!=null) {
							// Passes the location id with QuickTravelConfirm; onEvent reads it
							// back from elemData2 to look up the destination.
							GuiConfirmDialog.instance.showConfirmDialog(this, false, "Travel to " + def.getText() + "?", "QuickTravelConfirm", btn.locationId, "QuickTravelCancel", string.Empty, 1f);
						}
					} else {
						MyGameMgr.getInstance().showMessage("You cannot travel right now.");
					}
				}
			}
		}
	}
}
