/*
 * A cutscene step that completes once a PortalEffect instance exists and reports that it is
 * completed; with no instance it keeps waiting.
 */
using UnityEngine;

public class EvtWaitForPortalEffect : CutSceneEvent {    
	// Use this for initialization
	public EvtWaitForPortalEffect() {
	}
	
	public static EvtWaitForPortalEffect create() {
		return ScriptableObject.CreateInstance(typeof(EvtWaitForPortalEffect)) as EvtWaitForPortalEffect;
	}
	
	public override void onActivate(CutScene cs) {
	}
	
	public override void onUpdate(CutScene cs) {
        if (PortalEffect.instance != null && PortalEffect.instance.isCompleted) {
            setComplete();
        }
	}
}
