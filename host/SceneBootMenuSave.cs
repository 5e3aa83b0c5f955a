using UnityEngine;

/// <summary>
/// Boot scene parts: the controller question's Yes and No buttons (GUITextures in viewport space with a pixel size).
/// </summary>
public static class SceneBootMenuSave
{
	public static void controllerChoice(ControllerConfigure cc)
	{
		cc.objYes.transform.position = new Vector3(0.35f, 0.4f, 0f);
		cc.objNo.transform.position = new Vector3(0.65f, 0.4f, 0f);
		cc.objText.transform.position = new Vector3(0.5f, 0.6f, 0f);
		foreach (GameObject go in new[] { cc.objYes, cc.objNo, cc.objText })
			go.GetComponent<GUITexture>().pixelInset = new Rect(-60f, -25f, 120f, 50f);
	}
}
