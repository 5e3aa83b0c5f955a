using UnityEngine;

/// <summary>
/// Owns a full-screen fade texture created through iTween's camera fade and drives fades to and
/// from it. fadeIn starts the texture opaque and tweens it clear; fadeOut starts it clear and
/// tweens it opaque, ignoring the time scale. Both first enable a separate GUI texture camera and
/// name the onFade callbacks that iTween sends to the given notify object.
/// </summary>
public class GuiFadeMgr : MonoBehaviour
{
	public static GuiFadeMgr instance;
	
	public Texture2D fadeTex;
	public Rect pixelInset;
	public int texLayer = MyGameMgr.LAYER_GUI_TEXTURE;
	
	protected GameObject objCamGuiTexture;
	protected GameObject objFader;
	
	void Awake ()
	{
		instance = this;
		objCamGuiTexture = GameObject.Find ("CameraGuiTexture");
		// Creates the fade object at depth 200, then puts it on the GUI texture layer and under
		// this object.
		objFader = iTween.CameraFadeAdd (fadeTex, 200);
		objFader.layer = texLayer;
		objFader.transform.parent = transform;
		// set position and dimensions
		objFader.guiTexture.pixelInset = pixelInset;
	}
	
	void Start ()
	{
		DynamicGuiTexture.configure (objFader.guiTexture, .1f);	
	}
	
	#region fade functions
	
	public void setFadeTextureAlpha (float a)
	{
		Color c = objFader.guiTexture.color;
		c.a = a;
		objFader.guiTexture.color = c;
	}
	
	public void fadeIn (float delay, float time, GameObject objNotify)
	{
		enableGuiTextureCam ();
		setFadeTextureAlpha (1f);
		iTween.CameraFadeTo (iTween.Hash ("amount", 0f, "time", time, "delay", delay,
										"onstart", "onFadeInStart", "onstarttarget", objNotify,
										"oncomplete", "onFadeInComplete", "oncompletetarget", objNotify));
	}
	
	public void fadeOut (float delay, float time, GameObject objNotify)
	{
		enableGuiTextureCam ();
		setFadeTextureAlpha (0f);
		iTween.CameraFadeTo (iTween.Hash ("amount", 1f, "time", time, "delay", delay,
										"onstart", "onFadeOutStart", "onstarttarget", objNotify,
										"oncomplete", "onFadeOutComplete", "oncompletetarget", objNotify,
										"ignoretimescale", true));	
	}
	
	public void enableGuiTextureCam ()
	{
		objCamGuiTexture.active = true;
	}
	
	public void disableGuiTextureCam ()
	{
		objCamGuiTexture.active = false;
	}
	#endregion
}
