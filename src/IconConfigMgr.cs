/*
 * Maps an icon index to UVs on a grid atlas that is iconsPerRow icons wide, and applies them to a
 * SimpleGUIMesh.
 */
using UnityEngine;

public class IconConfigMgr : MonoBehaviour {
	
	

	
	public Material iconMaterial;
	
	public int iconsPerRow = 8;
	
	protected int imageWidth;
	protected int imageHeight;
	
	protected int iconSizePixels;
	
	protected float uvSize;
		
	// Use this for initialization
	void Awake () 
	{
		
		imageWidth = iconMaterial.mainTexture.width;
		imageHeight = iconMaterial.mainTexture.height;
		
		iconSizePixels = imageWidth/iconsPerRow;
		
		
		// uvSize is one icon's fraction of the image width, and it is used for both axes.
		uvSize = (float)iconSizePixels / (float)imageWidth;
		
		
	}
	
	public void configure(SimpleGUIElement guiElem, int iconId)
	{
		SimpleGUIMesh elem = (SimpleGUIMesh)guiElem;
		elem.uvLL = calcUV(iconId);
		elem.uvSize = new Vector2(uvSize,uvSize);
		elem.updateUVs(elem.uvLL,elem.uvLL+elem.uvSize);
		
		elem.updateMesh();
	}
	
	protected Vector2 calcUV(int index)
	{
		// For example, index 10 with 8 per row and uvSize 0.125 gives row 1, column 2, and a
		// lower-left corner of (0.25, 0.125).
		int row = index/iconsPerRow;
		int col = index%iconsPerRow;
		return new Vector2(col*uvSize,row*uvSize);
	}
}
