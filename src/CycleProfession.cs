/// <summary>
/// Cycles a shared profession index through ProfessionInfo.PROFESSIONS and shows the chosen
/// profession's id and description in two text elements. Every instance reads and writes the same
/// static index, so separate forward and back buttons stay in step. Showing the element redisplays
/// the current choice.
/// </summary>
public class CycleProfession : SimpleEventHandler
{
	public SimpleText textId;
	public SimpleText textDesc;
	
	public bool cycleForward = true;
	
	static public int currentProfession = 0;
	
	#region SimpleEventHandler
	
	public override void onEvent (SimpleGUIElement elem)
	{
		if (cycleForward) {
			nextProfession ();
		} else {
			prevProfession ();
		}	
	}
	
	public override void onShowElement (SimpleGUIElement elem)
	{
		setProfession(currentProfession);
	}
	#endregion
	
	#region businesslogic
	
	protected void nextProfession ()
	{
		currentProfession ++;
		if (currentProfession > ProfessionInfo.PROFESSIONS.Length - 1) {
			currentProfession = 0;
		}
		setProfession(currentProfession);
	}
	
	protected void prevProfession ()
	{
		currentProfession --;
		if (currentProfession < 0) {
			currentProfession = ProfessionInfo.PROFESSIONS.Length - 1;
		}
		setProfession(currentProfession);		
	}
	
	public void setProfession (int index)
	{
		// Called before every lookup, including the first one made from onShowElement.
		ProfessionInfo.loadProfessionInfo();
		currentProfession = index;
		ProfessionInfo info = ProfessionInfo.professions[ProfessionInfo.PROFESSIONS[currentProfession]];
		textId.setText (info.professionId);
		textDesc.setText(info.desc);
	}
	#endregion
}
