/*
 * While navigation is enabled and a target is set, dragging with the left mouse button turns the
 * target around world up for horizontal motion and around world x for vertical motion.
 */
using UnityEngine;

public class CameraTool : MonoBehaviour
{
	public GameObject objTarget;
	
	protected bool pan;
	
	protected Vector2		lastTouchPosMouse;
    
	public bool enableNavigation = false;
	
	void Start()
	{
	}
	
	void Update()
	{
		if(objTarget == null)
		{
			return;
		}
		if(enableNavigation == false)
		{
			return;
		}
		
		if(pan)
		{
			Vector2 p1 = Input.mousePosition;
			Vector2 d = p1 - lastTouchPosMouse;
			lastTouchPosMouse = Input.mousePosition;
		
			objTarget.transform.Rotate(0.0f, d.x * Time.deltaTime * -30.0f, 0.0f, Space.World);
			objTarget.transform.Rotate(d.y * Time.deltaTime * 30.0f, 0.0f, 0.0f, Space.World);
		}
		
		// Checked after the rotation step, so rotation begins the frame after the press, from the
		// recorded position.
		if(Input.GetMouseButtonDown(0))
		{
			pan = true;
			lastTouchPosMouse = Input.mousePosition;
		}
		
		if(Input.GetMouseButtonUp(0))
		{
			pan = false;
		}
	}
}
