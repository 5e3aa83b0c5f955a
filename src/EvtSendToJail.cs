using UnityEngine;

/// <summary>
/// Sends a player guilty of felony to jail.
/// </summary>
public class EvtSendToJail : CutSceneEvent
{

	public static EvtSendToJail create()
	{
		return (EvtSendToJail)ScriptableObject.CreateInstance(typeof(EvtSendToJail));
	}
	
	public override void onActivate(CutScene cs)
	{
		// Completes immediately after the jail call; any later jail sequence is not waited on
		// here.
		Jail.instance.onSendToJail();
		setComplete();
	}
	
	public override void onSkip(CutScene cs)
	{
		
	}
}
