/*
 * Singleton that punches the roll of its object with iTween, scaled by distance from the source. A
 * new shake is ignored while one is running. When the shake ends, the rotation is reset to the
 * player's camera control and the active camera mode is told.
 */
using UnityEngine;

public class CameraShakeHandler : MonoBehaviour 
{
	public static CameraShakeHandler instance;
	
	protected bool isCameraShaking;
	protected bool resetWhenComplete;
	
	public CameraShakeHandler()
	{
	}
	
	void Awake()
	{
		instance = this;
	}
	
	public void shake(Vector3 sourcePos, float power, float duration)
	{
		shake(sourcePos, power, duration, false);
	}
	
	public void shake(Vector3 sourcePos, float power, float duration, bool resetWhenComplete)
	{
		if(isCameraShaking)
		{
			return;
		}
		
		float dist = Vector3.Distance(sourcePos, transform.position);
		// Linear falloff capped at 1. At 0.6 of the max distance the factor is 0.6, at 0.2 it is
		// 1.0, and beyond 1.2 there is no shake.
		float percent = (1.2f) - (dist / CameraMgr.MAX_CAMERA_SHAKE_DISTANCE);
		
		if(percent < 0)
		{
			return;
		}
		
		isCameraShaking = true;
		
		this.resetWhenComplete = resetWhenComplete;
		
		if(percent > 1)
		{
			percent = 1;
		}
		
		iTween.PunchRotation(gameObject, 
                               iTween.Hash("amount",new Vector3(0.0f,0.0f,power * percent), 
                               "time",duration, 
                               "oncomplete", "onShakeComplete", 
                               "oncompletetarget", gameObject, "ignoretimescale",false));
	}
	
	public void onShakeComplete()
	{
		isCameraShaking = false;
		
		transform.rotation = GameActorPlayer.instance.getCamControlTransform().rotation;
		
		CameraMgr.instance.cameraMode.shakeCameraFinished();
	}
}
