/*
 * Swaps the reticule material's texture to the entry in textures chosen by one of the TEX_
 * indices.
 */
using UnityEngine;

public class GuiReticule : MonoBehaviour
{
	public static GuiReticule instance;
	
	public static int TEX_NORMAL = 0;
	public static int TEX_HAND = 1;
	public static int TEX_HAND_RED = 2;
	public static int TEX_TALK = 3;
	
	public Texture[] textures;
	
	protected int currentIndex = 0;
	
	// Use this for initialization
	void Awake() {
		instance = this;
		currentIndex = 0;
	}
	
	public void setTexture(int index) {
		// Awake starts the index at 0, so setTexture(0) first changes nothing and keeps the
		// material's own texture.
		if (currentIndex!=index) {
			currentIndex = index;
			if (renderer!=null) {
				renderer.material.mainTexture = textures[currentIndex];
			}
		}
	}
}
