/*
 * Shows and hides a message panel with a title, a rich text body and an optional OK button, plus a
 * highlight quad that can flash. Elements tagged GuiInfo are shown or hidden together through
 * SimpleGUI, and an OK event hides them again. The static instance is set in Start, so callers can
 * reach it only after that.
 */
using UnityEngine;
using System.Collections;

public class InfoPanel : SimpleEventHandler 
{
	
	static public InfoPanel instance;
	
	public SimpleText txt;
	
	public SimpleGUIElement elemTitle;
	
	public SimpleQuad hilightQuad;
	
	public SimpleGUIElement elemBtnOK;
	
	public Material[] matRichText;
 	public Material[] matRichTextShadow;
	
	protected bool initializedRichText;
	
	// Use this for initialization
	void Start () 
	{
		
		instance = this;
	}
	
	public override void onEvent (SimpleGUIElement elem)
	{

		if(elem.elemData1 == "OK")
		{	
			hideInfoMessage();
		}
	}
	
	public void showInfoMessage(string title, string s)
	{
		showInfoMessage(title, s, true);
	}
	
	public void showInfoMessage(string title, string s, bool showOK)
	{
		// Rich text materials are applied only on the first message.
		if(!initializedRichText)
		{
			initializedRichText = true;
			txt.setRichTextMaterials(matRichText, matRichTextShadow);
		}
		
		elemTitle.setLabelText(title);
		txt.setText(s);
		
		SimpleGUI.instance.showElementsWithTag("GuiInfo");
		
		if (showOK)
		{
			elemBtnOK.show(false);
		}
	
	}
	
	public void hideInfoMessage()
	{
		
		// Whether the body text is enabled stands for the whole panel, here and in isShown.
		if (txt.isEnabled)
		{
			SimpleGUI.instance.hideElementsWithTag("GuiInfo");
		}
		
		elemBtnOK.hide(false);
		
		
	}
	
	
	public bool isShown()
	{
		if (txt.isEnabled)
		{
			return true;
		}
		return false;	
	}
	
	public void showHilight(Vector2 relPos, bool flash)
	{
		hilightQuad.setPositionGuiRelative(relPos);
		
		if(flash)
		{
			print("*********running coroutine do Flash");
			StartCoroutine("doFlash");
		}
	}
	
	public void hideHilight()
	{
		// This moves the quad rather than disabling it, so a running doFlash keeps going.
		hilightQuad.setPositionGuiRelative(new Vector2(-1,-1));
	}
	
	protected IEnumerator doFlash()
	{
		yield return new WaitForSeconds(1.0f);
		print("***********running doFlash");
		
		Color c;
		bool done = false;
		while(!done)
		{
			// Flashing ends only once the quad is disabled.
			if(!hilightQuad.isEnabled)
			{
				
				print ("flash is done, hilight is not enabled");
				done = true;
				yield return null;	
			}	
			else
			{
				// PingPong over 1 swings the color from white to red and back every two seconds.
				c = Color.Lerp(Color.white,Color.red, Mathf.PingPong(Time.realtimeSinceStartup,1));
				hilightQuad.setColor(c);
				hilightQuad.updateMesh();
				yield return null;
			}
		}
	}
	
	
}
