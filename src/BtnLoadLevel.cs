/*
 * Loads the scene named by levelName after an event and a short delay, at most once per component.
 * onEvent starts a coroutine that adds up SimpleGUI's real time delta each frame until delayTime
 * is reached, then calls onFire.
 */
using UnityEngine;
using System.Collections;



[AddComponentMenu("SimpleGUI/BtnLoadLevel")]
public class BtnLoadLevel : SimpleEventHandler {

	public string     levelName;
	
	public float delayTime = 1.0f;
	protected AsyncOperation op;
	
	protected bool hasFired;
	
	private void Awake()
	{
		hasFired = false;
	}
	
	
	public override void onEvent (SimpleGUIElement elem)
	{
		print ("on envent btnLoadLevel");
		if (hasFired)
		{
			return;
		}
		// This is set before the coroutine starts, so events during the delay start no second
		// load.
		hasFired = true;
		StartCoroutine(waitForGuiTime(delayTime));
		
	}
	
	public IEnumerator waitForGuiTime(float t)
	{
		float timeElapsed = 0;
		
		while (timeElapsed < t)
		{
			// This adds real elapsed time rather than Time.deltaTime.
			timeElapsed += SimpleGUI.instance.timeDeltaReal;
			yield return null;
		}		
		
		
		onFire ();
		
	}
	
	public void onFire()
	{
		
		Application.LoadLevel(levelName);
        
    }
	
	public IEnumerator waitForLoad() 
    {
		
		while (!op.isDone)
        {
            print ("Progress: " + op.progress);
            yield return null;
        }
		
		print("load level done");
    }
}
