/*
 * Asks whether to use a detected game controller. On start, if any joystick or a Moga controller
 * is found, it holds back logoInit and shows a Yes/No prompt. A click in the editor, or a touch on
 * a device, that lands on Yes or No sets InputHandler.enableControllers, releases logoInit and
 * hides the prompt.
 */
using System;
using UnityEngine;

public class ControllerConfigure : MonoBehaviour
{
	public LogoInit logoInit;

	public Camera guiTextureCam;

	public GameObject objYes;

	public GameObject objNo;

	public GameObject objText;

	protected bool showGui;

	protected Vector2 posInput;

	private void Start()
	{
		if (Input.GetJoystickNames().Length > 0 || InputHandler.detectMogaController())
		{
			// Startup waits until checkSelection sets this back to true.
			logoInit.readyToStart = false;
			showControllerGui(true);
		}
		else
		{
			showControllerGui(false);
		}
	}

	protected void showControllerGui(bool b)
	{
		showGui = b;
		objYes.SetActive(showGui);
		objNo.SetActive(showGui);
		objText.SetActive(showGui);
	}

	protected void checkSelection(Vector2 pos)
	{
		// Taps outside both buttons do nothing, so the prompt stays up.
		if (objYes.guiTexture.GetScreenRect(guiTextureCam).Contains(pos))
		{
			Debug.Log("Selection: Yes");
			InputHandler.enableControllers = true;
			logoInit.readyToStart = true;
			showControllerGui(false);
		}
		else if (objNo.guiTexture.GetScreenRect(guiTextureCam).Contains(pos))
		{
			Debug.Log("Selection: No");
			InputHandler.enableControllers = false;
			logoInit.readyToStart = true;
			showControllerGui(false);
		}
	}

	private void Update()
	{
		if (!showGui)
		{
			return;
		}
		if (Application.isEditor)
		{
			if (Input.GetMouseButtonDown(0))
			{
				posInput = Input.mousePosition;
				checkSelection(posInput);
			}
			return;
		}
		for (int i = 0; i < Input.touches.Length; i++)
		{
			posInput = Input.touches[i].position;
			checkSelection(posInput);
			// Only the first touch of each frame is checked.
			break;
		}
	}
}
