/*
 * Holds wind material settings; the coroutine random-walks offsetFactor by 0.1 once a second,
 * clamped to 0.3..1, so 0.6 becomes 0.7 or 0.5.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WindMgr : MonoBehaviour
{
	public Material[] windMaterials;
	
	
	
	protected float offsetFactor = .6f;
	
	
    public float speedFactor = .2f;
    public float power = .2f;
	
	protected float currentTime;
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	IEnumerator updateOffsetFactor()
	{
		while(true)
		{
			//	generate windiness between .3 and 1
			
			if(UnityEngine.Random.Range(0, 100) < 50)
			{
				offsetFactor += .1f;
				if(offsetFactor > 1)
				{
					offsetFactor = 1;
				}
			}
			else
			{
				offsetFactor-= .1f;
				if(offsetFactor < .3f)
				{
					offsetFactor = .3f;
				}
			}
			
			
			yield return new WaitForSeconds(1.0f);
		}
	}
}
