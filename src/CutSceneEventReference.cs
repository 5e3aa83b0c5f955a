/*
 * Turns inspector objects into events: each active, non-null entry in objEvents contributes the
 * events from its CutSceneEventSimple components, in array then component order, and null results
 * are dropped.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("CutScenes/CutSceneEventReference")]
public class CutSceneEventReference : MonoBehaviour
{
	public GameObject[]		objEvents;
	public GameObject[]		objFinalEvents;

	public CutSceneEventReference()
	{
	}

	public List< CutSceneEvent > getListEvents()
	{
		List< CutSceneEvent > l = new List< CutSceneEvent >();

		for( int i = 0; i < objEvents.Length; i++ )
		{
			// Inactive objects contribute nothing, so events can be disabled in the scene.
			if( objEvents[ i ] != null && objEvents[ i ].gameObject.active )
			{
				CutSceneEventSimple[] evtSimples = objEvents[ i ].GetComponents< CutSceneEventSimple >();
				for( int j = 0; j < evtSimples.Length; j++ )
				{
					CutSceneEvent evt = evtSimples[ j ].createEvent();
					if( evt != null )
						l.Add( evt );
				}
			}
		}

		return l;
	}
}
