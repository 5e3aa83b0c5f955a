/*
 * Editor-only overlay that, while showDebugGui is set, draws a bar at the bottom of the screen
 * with a slider for Time.timeScale from 0 to 5 and a button that resets it to 1.
 */
using UnityEngine;

public class RavenswordDebug : MonoBehaviour
{
	public bool showDebugGui;
	
	void Start()
	{
		//don't want to be visible in released versions of the game
		if (!Application.isEditor)
		{
			// Outside the editor only this component is removed; the game object stays.
			Destroy(this);
		}
		else
		{
			DontDestroyOnLoad(gameObject);
		}
	}
	
	void Update()
	{
	}
	
	void OnGUI()
	{
		if (!showDebugGui)
		{
			return;
		}

		GUILayout.BeginArea (new Rect(0,Screen.height-20, 360, 20 ));
		GUILayout.BeginHorizontal ();
		if (GUILayout.Button("Reset"))
		{
			Time.timeScale = 1.0f;
		}

		Time.timeScale = GUILayout.HorizontalSlider(Time.timeScale, 0.0f, 5.0f);
		GUILayout.Box("Time: " + Time.timeScale.ToString("{0.00}"));
		GUILayout.EndHorizontal ();
		GUILayout.EndArea ();
	}
}
