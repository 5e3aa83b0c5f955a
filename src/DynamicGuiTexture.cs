/*
 * Scales a GUITexture's pixel inset by a whole-number multiplier and centres it on the object. It
 * can also move the object to a point given as a fraction of the screen.
 */
using UnityEngine;

public class DynamicGuiTexture : MonoBehaviour {
	
	public bool repositionRelative;
	
	public Camera camRel;
	
	public Vector2 posRel;
	
	public float screenFactor = 1.0f;
	
	// Use this for initialization
	void Start () {
		configure(guiTexture ,screenFactor);
		
		if (repositionRelative)
		{
			float z = transform.position.z;
			
			// posRel.y counts from the top, so it is flipped. For example, posRel (0.5, 0.25) on
			// an 800x600 screen gives screen point (400, 450) before conversion to viewport space.
			Vector3 v = camRel.ScreenToViewportPoint(new Vector3(posRel.x*Screen.width,(1-posRel.y)*Screen.height,0));
			
			v.z = z;
			

			transform.position = v;
			
		}
	}
	
	public static void configure(GUITexture tex, float fScale)
	{
				
		Rect r = tex.pixelInset;
		
		

		int iSizeF = getTexSizeMultiplier(tex, fScale);
		
		r.width = iSizeF * r.width;
		r.height = iSizeF * r.height;
		
		
		// Negative half sizes centre the inset on the object's position.
		r.x = -r.width*0.5f;
		r.y = -r.height*0.5f;
		tex.pixelInset = r;	

	}
	
	/// <returns>
	/// Smallest whole multiplier at which the texture width reaches the scaled screen width
	/// </returns>
	/// <param name='tex'>
	/// Tex.
	/// </param>
	protected static int getTexSizeMultiplier(GUITexture tex, float fScale)
	{		
		bool bContinue = false;
		int iTexSizeFactor=1;
		while (!bContinue)
		{
			// The multiplier grows until the texture width reaches the scaled screen width. For
			// example, a 256-wide texture on a 1024-wide screen with fScale 1 returns 4.
			if((float)(iTexSizeFactor*tex.texture.width) >= (Screen.width*fScale))
			{
				bContinue=true;
			}
			else
			{
				++iTexSizeFactor;
			}
		}
		
		return iTexSizeFactor;
	}
}
