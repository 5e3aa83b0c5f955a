using UnityEngine;

[AddComponentMenu("CutScenes/CutSceneMirror")]
public class CutSceneMirror : CutSceneSimple
{
	public CutSceneMirror()
	{
	}

	/// <summary>
	/// Also skips the achievement and start conditions.
	/// </summary>
	public override bool shouldStart()
	{
		// Avoid this cut scene if we've already got one going
		if( !cutSceneIsRunning )
			return true;
		return false;
	}
}
