/// <summary>
/// Counts frames in onFrame and, on each onUpdate, shows the count gathered since the previous
/// update, then restarts it at 1; both skip while the text is disabled.
/// </summary>
public class GuiFpsCounter : GameBehaviour
{
	protected SimpleText txt;
	
	protected int frameCount;
	
	void Awake ()
	{
		GameMgr.registerGameBehaviour (this, 1f);
		updateFrame = true;
		txt = GetComponent<SimpleText> ();
	}
	
	#region GameBehavior
	public override void onFrame ()
	{
		if (txt.isEnabled == false) {
			return;
		}
		frameCount++;

	}
	
	public override void onUpdate ()
	{
		if (txt.isEnabled == false) {
			return;
		}
		txt.setText ("FPS: " + frameCount);
		frameCount = 1;
	}
	#endregion
}
