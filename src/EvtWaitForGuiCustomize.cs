/*
 * A cutscene step that waits until other code sets the shared static isCustomizeDone to true.
 */
using UnityEngine;

public class EvtWaitForGuiCustomize : CutSceneEvent {

    public static bool isCustomizeDone = false;

    // Use this for initialization
    public EvtWaitForGuiCustomize() {
    }

    public override void onActivate(CutScene cs) {
        // Reset on activation, so a value left over from an earlier run cannot end the step at
        // once.
        isCustomizeDone = false;
    }

    public override void onUpdate(CutScene cs) {
        if (isCustomizeDone) {
            setComplete();
        }
    }
}
