/*
 * Turns a target object from drags inside a horizontal band of the screen. processActiveContinued
 * adds each drag delta, scaled by turnSpeed and frame time, to a yaw and a clamped pitch, then
 * builds a target rotation from them. Update eases the target's actual rotation toward that
 * rotation every frame, and isInBounds accepts input only between minRelY and maxRelY of the
 * screen height.
 */
using UnityEngine;


[AddComponentMenu("SimpleGUI/FpsLook")]
public class FpsLook : SimpleGUIElement {



	public float turnSpeed = 20.0f;
	
	public float minRelY = 0.2f;
	
	public float maxRelY = 0.85f;
	
	public GameObject target;
	
	public bool invertY;
	
	
	
	protected float screenYMin;
	protected float screenYMax;

	
	protected Transform t;
	
	protected float angleUp;
	
	protected float angleY;
	
	protected float lastTurnSpeed;
	
	protected Vector2 targetAngles;
	
	protected Vector2 currentAngleUp;
	
	protected Quaternion qTarget;
	
	protected float tmp;
		
	
	public override void init()
	{
		base.guiLayer = -1;
		
		// The band is measured once here, so a later screen resize does not move it.
		screenYMin = minRelY * Screen.height;
		screenYMax = maxRelY * Screen.height;
		
		SimpleGUI.instance.addElement(this, true);
		
		t = target.transform;
		qTarget = t.rotation;
		angleY = t.eulerAngles.y;
		
	}
	
	public override bool processActiveContinued(Vector2 pos, Vector2 posDelta, int fingerId)
	{	
		

		if(Mathf.Abs(posDelta.x) > 0)
		{

			tmp = posDelta.x*turnSpeed*Time.deltaTime;
			lastTurnSpeed = tmp;
			
			angleY += tmp;
		}
		
		if(Mathf.Abs(posDelta.y) > 0)
		{	
			if(invertY)
			{
				// invertY only flips the sign of the vertical change.
				angleUp -= -posDelta.y*Time.deltaTime*turnSpeed;
			}
			else
			{
				angleUp -= posDelta.y*Time.deltaTime*turnSpeed;
			}	
		}

		
		// Pitch is held between -30 and 50 degrees.
		if(angleUp > 50)
		{
			angleUp = 50;
		}
		
		if(angleUp < -30)
		{
			angleUp = -30;
		}

		qTarget = Quaternion.Euler(angleUp,angleY,0);

				
		return true;
	}
	
	void Update()
	{
		// At 60 fps the Lerp factor is about 0.33, so roughly a third of the remaining turn is
		// covered each frame.
		t.rotation = Quaternion.Lerp(t.rotation, qTarget, 20.0f*Time.smoothDeltaTime);				
	}
	
	public override bool isInBounds(Vector2 pos, int fingerId)
	{		
		if(pos.y < screenYMin)
		{
			return false;
		}
		
		if(pos.y > screenYMax)
		{
			return false;
		}

		return true;
	}
	
}
