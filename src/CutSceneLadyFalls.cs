/*
 * Repeatable simple scene: only the start conditions decide, the achievement is ignored, and
 * ending resets it to WAITING with emptied lists.
 */
using UnityEngine;

[AddComponentMenu("CutScenes/CutSceneLadyFalls")]
public class CutSceneLadyFalls : CutSceneSimple
{
    public CutSceneLadyFalls()
    {
    }

    public override bool shouldStart()
    {
        return isStartConditionsMet();
    }

    protected override void onEndCutScene()
    {
        state = CutSceneState.WAITING;
        listEvents.Clear();
        listFinalEvents.Clear();
        showGameGui();
    }
}
