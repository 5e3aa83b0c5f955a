/*
 * Repeatable simple scene that logs whether its start conditions hold and, on ending, returns to
 * WAITING with cleared lists.
 */
using UnityEngine;

[AddComponentMenu("CutScenes/CutSceneNomadCamp")]
public class CutSceneNomadCamp : CutSceneSimple
{
	public CutSceneNomadCamp()
	{
	}

	public override bool shouldStart()
	{
		bool f = isStartConditionsMet();
		print( "Nomad camp conditions met: " + f );
		return f;
	}

	protected override void onEndCutScene()
	{
		state = CutSceneState.WAITING;
		listEvents.Clear();
		listFinalEvents.Clear();
		showGameGui();
	}
}
