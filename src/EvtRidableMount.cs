using UnityEngine;

public class EvtRidableMount : CutSceneEvent
{
	protected GameEffectRidable ridableEffect;
		
	/// <summary>
	/// Creates a ridable mount for the player. The GameEffectRidable is specified.
	/// </summary>
	public static EvtRidableMount create(GameEffectRidable ridableEffect)
	{
		EvtRidableMount a = (EvtRidableMount)ScriptableObject.CreateInstance(typeof(EvtRidableMount));
		a.ridableEffect = ridableEffect;
		return a;
	}
	
	public override void onActivate(CutScene cs)
	{
		// Completes at once after creating the mount; nothing waits on the ridable.
		ridableEffect.createRidable();		
		setComplete();
	}

	public override void onUpdate(CutScene cs)
	{

	}
	
	public override void onSkip(CutScene cs)
	{
		
	}
}
