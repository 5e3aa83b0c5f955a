using UnityEngine;

[AddComponentMenu("CutScenes/CutScenePortalIntro")]
public class CutScenePortalIntro : CutSceneSimple
{
	public CutScenePortalIntro()
	{
	}

	/// <summary>
	/// Only another running cut scene stops this one.
	/// </summary>
	public override bool shouldStart()
	{
		// Avoid this cut scene if we've already got one going
		if( !cutSceneIsRunning )
			return true;
		return false;
	}
}
