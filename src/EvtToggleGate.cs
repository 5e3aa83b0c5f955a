/*
 * Cut-scene event that opens or closes a Gate to match shouldBeOpen, then completes at once. It
 * calls open or close only when the gate's current state differs.
 */
using UnityEngine;

public class EvtToggleGate : CutSceneEvent
{
	protected Gate gate;
	protected bool shouldBeOpen;
	
	public static EvtToggleGate create(Gate gate, bool shouldBeOpen)
	{
		EvtToggleGate a = (EvtToggleGate)ScriptableObject.CreateInstance(typeof(EvtToggleGate));
		a.gate = gate;
		a.shouldBeOpen = shouldBeOpen;
		return a;
	}
	
	public override void onActivate(CutScene cs)
	{
		if (shouldBeOpen) {
			if (!gate.isOpen) {
				gate.open(true);
			}
		} else {
			if (gate.isOpen) {
				gate.close(true);
			}
		}
		setComplete();
	}
}
