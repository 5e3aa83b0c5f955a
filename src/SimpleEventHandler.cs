using UnityEngine;

/// <summary>
/// Base of the scripts that react to a GUI element: onEvent when the element fires (a button press, a
/// slider move), onShowElement when the element is shown.
/// </summary>
[AddComponentMenu("SimpleGUI/SimpleEventHandler")]
public class SimpleEventHandler : MonoBehaviour
{
	public virtual void onEvent(SimpleGUIElement elem)
	{
	}

	public virtual void onShowElement(SimpleGUIElement elem)
	{
	}
}
