/*
 * Draws a scrolling local map for the current region, with labels for the group's locations and
 * for doorways and zone connections flagged for the local map, plus moving markers for the player
 * and for the tracked quest. Showing the container calls preShowContents, which clears the pooled
 * labels and rebuilds them. After that, LateUpdate moves both markers every frame while the map is
 * open. Positions come from MapLocalRegion.calcMapPos as map coordinates, and calcGuiMapPos scales
 * them by the map image size over the screen size. When the region changes while the map is open,
 * a coroutine hides the container and shows it again so the labels are rebuilt.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GuiMapLocalOverlay : SimpleEventHandler, ContainerListener
{
	
	/// <summary>
	/// Set in Start, so the overlay that started last is the one other code reaches.
	/// </summary>
	public static GuiMapLocalOverlay instance;
	
	public SimpleGUIContainer mapContainer;
	public SimpleGUIMesh mapElem;
	public SimpleGUIMesh playerElem;
	public SimpleGUIMesh questMarkerElem;

	/// <summary>
	/// Filled by updatePlayerMarker through an out parameter, so it holds the last map coordinate
	/// that calcMapPos produced.
	/// </summary>
	public Vector2 playerMapPos;
	/// <summary>
	/// Selects which LocationDefs get labels in updateContents.
	/// </summary>
	public string groupId;
	
	protected MapLocalRegion currentRegion;
	
	protected List<SimplePushButton> listButtons = new List<SimplePushButton>();
	
	/// <summary>
	/// Scratch out-target shared by label placement and the quest marker; it carries no state
	/// between calls.
	/// </summary>
	protected Vector2 tmpPos;
	
	// Use this for initialization
	void Start () {
		instance = this;
		mapContainer = (SimpleGUIContainer)GetComponent(typeof(SimpleGUIContainer));
		if (mapContainer!=null) {
			mapContainer.setContainerListener(this);
		}
	}
	
	public void setCurrentRegion(MapLocalRegion region) {
		// Setting the same region again does nothing. A null region is accepted, and LateUpdate
		// and updateContents then skip their work.
		if (currentRegion!=region) {
			currentRegion = region;	
			// While the map is hidden nothing is rebuilt here, because the next show calls
			// updateContents anyway.
			if (mapContainer.isEnabled) {
				StartCoroutine(doRefresh());
			}
		}
	}
	
	/// <summary>
	/// Waits two frames, then records whether the map is still open and hides it. It waits until
	/// the global state is PLAY plus one more frame, and shows the map again only if it was open.
	/// The show runs preShowContents, which builds labels for the new region.
	/// </summary>
	protected IEnumerator doRefresh() {
		yield return null;
		yield return null;
		bool shouldShow = mapContainer.isEnabled;
		if (mapContainer.isEnabled) {
			mapContainer.hide(false);
		}
		while (MyGameMgr.globalState!=MyGameMgr.GlobalState.PLAY) {
			yield return null;	
		}
		yield return null;
		if (shouldShow) {
			mapContainer.show(false);
		}
	}
	
	public void preShowContents(SimpleGUIContainer container) {
		updateContents();
	}
	
	/// <summary>
	/// Skipped without a region, because updateQuestMarker calls currentRegion directly.
	/// </summary>
	public void postShowContents(SimpleGUIContainer container) {
		if (currentRegion==null) {
			return;	
		}
		updateQuestMarker();
	}
	
	public void preHideContents(SimpleGUIContainer container) {
	}

	public void selectionChanged(SimpleGUIContainer container) {
	}
	
	/// <summary>
	/// Runs after the frame's Update calls, so the markers follow the player's position for this
	/// frame.
	/// </summary>
	void LateUpdate() {
		if (currentRegion==null) {
			return;	
		}
		if (!mapContainer.isEnabled) {
			return;
		}
		updatePlayerMarker();
		updateQuestMarker();
	}
	
	void onLevelLoaded() {
	}

	protected void updateContents() {
		// The pool is cleared before the null check, so a null region leaves the map empty instead
		// of showing old labels.
		reset();
		if (currentRegion==null) {
			return;	
		}
		
		updatePlayerMarker();
		
		List<LocationDef> listLocationDefs = LocationDefMgr.getLocationDefsByGroupId(groupId);
		
		foreach (LocationDef loc in listLocationDefs) {
			createMapLabel(loc.getText(), loc.mapPos, loc.id);
		}
		updateQuestMarker();
		
		// Scans the scene on every rebuild. The object name serves as both the label text and the
		// label's data.
		WorldDoorway[] doorways = (WorldDoorway[])FindObjectsOfType(typeof(WorldDoorway));
		for (int i = 0; i < doorways.Length; i++) {
			if (doorways[i].showOnLocalMap) {
				// calcMapPos returns false for positions it cannot place on this region's map, and
				// those objects get no label.
				if (currentRegion.calcMapPos(false, doorways[i].transform.position, out tmpPos)) {
					createMapLabel(doorways[i].gameObject.name, tmpPos, doorways[i].gameObject.name);	
				}
			}
		}
		
		ZoneConnection[] conns = (ZoneConnection[])FindObjectsOfType(typeof(ZoneConnection));
		for (int i = 0; i < conns.Length; i++) {
			if (conns[i].showOnLocalMap) {
				if (currentRegion.calcMapPos(false, conns[i].transform.position, out tmpPos)) {
					createMapLabel(conns[i].gameObject.name, tmpPos, conns[i].gameObject.name);	
				}
			}
		}
	}
	
	/// <summary>
	/// Returns the player's world position. If the player cannot be placed on the region's map but
	/// the region's stored playerWorldPos can, it returns that stored position instead.
	/// GuiMapWorld3D uses this value to find the nearest location.
	/// </summary>
	public Vector3 getPlayerMapWorldPos() {
		if (currentRegion==null) {
			return GameActorPlayer.instance.myTransform.position;		
		}
		Vector2 localMapPos;
		if (!currentRegion.calcMapPos(true, GameActorPlayer.instance.myTransform.position, out localMapPos)) {
			if (currentRegion.calcMapPos(true, currentRegion.playerWorldPos, out localMapPos)) {
				return currentRegion.playerWorldPos;
			}
		}
		return GameActorPlayer.instance.myTransform.position;
	}
	
	protected void updatePlayerMarker() {
		// update player based on where player is standing
		bool playerMarkerVisible = false;
		// Uses the same fallback as getPlayerMapWorldPos. If neither position maps, both the
		// marker and the container stay where they were.
		if (!currentRegion.calcMapPos(true, GameActorPlayer.instance.myTransform.position, out playerMapPos)) {
			if (currentRegion.calcMapPos(true, currentRegion.playerWorldPos, out playerMapPos)) {
				playerMarkerVisible = true;
			}
		} else {
			playerMarkerVisible = true;
		}
		
		if (playerMarkerVisible) {
			Vector2 ptGui = calcGuiMapPos(playerMapPos);
			// Scrolls the container so that container position plus ptGui equals (0.8, 0.2), which
			// keeps the player at that GUI spot. Example: ptGui (0.25, 0.5) moves the container to
			// (0.55, -0.3).
			mapContainer.setPositionGuiRelative(new Vector2(0.8f,0.2f)-ptGui);
		
			ptGui = calcGuiMapPos(playerMapPos);
			playerElem.setPositionGuiRelative(ptGui);
			// Negates the player's yaw so the marker turns with the player's facing in screen
			// space.
			playerElem.transform.rotation = Quaternion.Euler(0f,0f,-GameActorPlayer.instance.myTransform.rotation.eulerAngles.y);
		}
	}
	
	protected void updateQuestMarker() {
		GameObject go = GameActorPlayer.instance.questMgr.getTrackedQuestMarker();
		if (go!=null) {
			// The marker is shown or hidden only when its state actually changes, so the call is
			// not repeated every frame.
			if (currentRegion.calcMapPos(true, go.transform.position, out tmpPos)) {
				questMarkerElem.setPositionGuiRelative(calcGuiMapPos(tmpPos));
				if (!questMarkerElem.isEnabled) {
					questMarkerElem.show(true);
				}
			} else {
				if (questMarkerElem.isEnabled) {
					questMarkerElem.hide(true);
				}
			}
		} else {
			if (questMarkerElem.isEnabled) {
				questMarkerElem.hide(true);
			}
		}
	}
	
	/// <summary>
	/// Flips y so that map y grows upward on screen. Example: relMapPos (0.25, 0.75) with an
	/// 800x600 map on a 1600x1200 screen gives (0.125, 0.125).
	/// </summary>
	public Vector2 calcGuiMapPos(Vector2 relMapPos) {
		return new Vector2(relMapPos.x*(mapElem.r.getWidth()/Screen.width),(1f-relMapPos.y)*(mapElem.r.getHeight()/Screen.height));
	}
	
	/// <summary>
	/// Takes a button from the container's pool. Its width is the text width plus 1 and its height
	/// is fixed at 0.6. data goes into elemData2, which onEvent uses to look up a LocationDef.
	/// </summary>
	protected void createMapLabel(string txt, Vector2 mapPos, string data) {
		SimplePushButton button = (SimplePushButton)mapContainer.getGuiPoolElement();
		button.setLabelText(txt);
		button.relPos = calcGuiMapPos(mapPos);
		Vector2 buttonSize = new Vector2(button.textLabel.getWorldSize().x+1f,0.6f);
		button.setSize(buttonSize);
		button.show(true);
		button.elemData2 = data;
		button.textLabel.setTextColor(Color.black);
	}
	
	protected void reset() {
		mapContainer.resetGuiPool();
	}
	
	public override void onEvent(SimpleGUIElement elem) {
		LocationDef def = LocationDefMgr.getLocationDef(elem.elemData2);
		if (def != null) {
		}
	} 
	
}
