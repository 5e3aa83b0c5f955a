using UnityEngine;

[AddComponentMenu("SimpleGUI/GUIEffect")]
public class GUIEffect : MonoBehaviour 
{

	void Start() 
	{
	
	}

	// execute, in rgards to gui element
	public virtual void execute(SimpleGUIElement elem)
	{
		
	}
	
}
