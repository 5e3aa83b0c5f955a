using UnityEngine;

/// <summary>
/// On start, labels the button with its location's text when locationId resolves, sets the renderer
/// to white and registers the button with the world map.
/// </summary>
public class GuiButtonWorldLoc : MonoBehaviour
{
	public string locationId;
	public MeshRenderer btnMesh;
	
	void Start ()
	{
		LocationDef locDef = LocationDefMgr.getLocationDef (locationId);
		TextMesh textMesh = GetComponent<TextMesh> ();
		if (locDef != null) {
			textMesh.text = locDef.getText ();
		}
		
	    renderer.material.color = Color.white;
		
		GuiMapWorld3D.instance.addWorldLocButton (this);
	}
}
