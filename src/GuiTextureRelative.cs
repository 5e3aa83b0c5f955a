/*
 * Sizes a GUITexture's pixel inset as fractions of the screen size and places it at a
 * screen-relative point.
 */
using UnityEngine;

public class GuiTextureRelative : MonoBehaviour {

	public Vector2 relPos;
	
	public float relHeight = (1/25f);
	
	public float relWidth = 6/10f;
	
	// Use this for initialization
	void Start () {
		updateDimensions();
	}
	
	public virtual void updateDimensions()
	{
		Rect r = guiTexture.pixelInset;
				
		r.height = Screen.height*relHeight;
		r.width = Screen.width*relWidth;
		
		r.x = -r.width*0.5f;
		r.y = -r.height*0.5f;
		
		// x is measured from the screen centre and y from the object's position. For example,
		// relPos.x of 0.75 on an 800-wide screen gives 200.
		Vector2 pTmp = new Vector2((relPos.x-0.5f)*Screen.width,(relPos.y)*Screen.height);

		
		r.x = pTmp.x-r.width*0.5f;
		r.y = pTmp.y-r.height*0.5f;

		
		guiTexture.pixelInset = r;
		
	}
}
