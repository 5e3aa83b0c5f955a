/*
 * Sizes a GUITexture as a horizontal progress bar; setProgress stores the fraction and recomputes
 * the pixel inset from the screen size and relative dimensions.
 */
using UnityEngine;

public class ProgressBarGuiTexture : GuiTextureRelative {

	public float currentProgress;

	public ProgressBarGuiTexture() {
	}

	void OnEnable () {
	
	}
	public void setProgress(float f)
	{
		currentProgress = f;
		this.updateDimensions();
	}
	public override void updateDimensions()
	{
		Rect px = guiTexture.pixelInset;
		px.height = Screen.height*relHeight;


		float barWidth = Screen.width*relWidth;
		px.width = currentProgress*barWidth;
		if(px.width > barWidth) px.width = barWidth;

		Vector2 pos = new Vector2((relPos.x-0.5f)*(float)Screen.width,relPos.y*(float)(Screen.height));
		// The left edge stays where the full bar starts, so the bar grows rightward; with
		// Screen.width 1000, relWidth 0.5 and progress 0.4, the bar is 200 of 500 pixels wide.
		px.x = pos.x-barWidth*0.5f;
		px.y = pos.y-px.height*0.5f;

		guiTexture.pixelInset = px;
	}
}
