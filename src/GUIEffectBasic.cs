/*
 * Applies a configurable set of visual and audio effects to a GUI element when execute is called.
 * Each do flag, or each op that is not OFF, switches on one step: UV or color changes for
 * SimpleGUIMesh elements, setting or animating the position, animating local position and scale,
 * and playing a delayed sound.
 */
using UnityEngine;

[AddComponentMenu("SimpleGUI/GUIEffectBasic")]
public class GUIEffectBasic : GUIEffect 
{
	
	// uv update
	
	public bool doUpdateUVs;
	
	public enum UvSet{UV_1, UV_2};
	
	public UvSet uvSet;
	
	// Set Mesh Color
	
	public bool doSetMeshColor;
	
	public Color targetColor;
	
	// Animate to color
	
	public bool doAnimateColor;
	
	public float animColorDelayTime;
	
	public Color[] animColors;
	
	public float[] animColorTimes;
	
	
	// Set Position
	
	public bool doSetPos;
	
	public Vector2 targetPos;
	
	
	// Animate to positon
	
	public bool doAnimateToPos;
	public float animDelayTime;
	public Vector2[] animPositions;
	public float[] animTimes;
	
	//Animate to actual position
	
	public TransformAnimator.TransformOp positionOp = TransformAnimator.TransformOp.OFF;
	public Vector3 vPos1 = new Vector3(0,0,0);
	public Vector3 vPos2 = new Vector3(0,0,0);
	public float posAnimTime = 0.3f;
	
	//Animate scale
	public TransformAnimator.TransformOp scaleOp = TransformAnimator.TransformOp.OFF;
	public Vector3 vScale1 = new Vector3(1,1,1);
	public Vector3 vScale2 = new Vector3(1,1,1);
	public float scaleAnimTime = 0.3f;
	
	//Do rotation
	public bool doRotate;
	public float rotSpeed;
	public Vector3 vRotateAxis;
	
	//Do sound..
	public bool doSound;
	public float soundDelayTime;
	
	public AudioClip soundClip;
	protected AudioSource audioSrc;
		
		
	// Use this for initialization
	void Start () 
	{
		// The AudioSource is found or added only when sound is enabled with a clip, and playSound
		// uses it.
		if(doSound && soundClip != null)
		{
			
			audioSrc = GetComponent<AudioSource>();
			if(audioSrc == null)
			{
				audioSrc = (AudioSource) gameObject.AddComponent(typeof(AudioSource));
			}
			
		}
	}
	
	
	public override void execute (SimpleGUIElement elem)
	{
		// Any running animation on the element is halted before new effects start.
		elem.stopAnimation();				
		
		if(elem is SimpleGUIMesh)
		{
			SimpleGUIMesh mesh = (SimpleGUIMesh) elem;
			
			if(doUpdateUVs)
			{
				if(uvSet == UvSet.UV_1)
				{
					// Both UV sets share uvSize. For example, uv2LL (0.5, 0) with uvSize (0.25,
					// 0.25) gives an upper-right corner of (0.75, 0.25).
					mesh.updateUVs(mesh.uvLL,mesh.uvLL+mesh.uvSize);	
				}
				else
				{
					mesh.updateUVs(mesh.uv2LL,mesh.uv2LL+mesh.uvSize);	
				}
				
			}
			
			if(doSetMeshColor)
			{
				
				mesh.setColor(targetColor);
				
				
			}
			
			// The mesh is rebuilt once after both changes rather than after each one.
			if(doUpdateUVs ||  doSetMeshColor)
			{
				mesh.updateMesh();
			}
			
			if(doAnimateColor)
			{
				SimpleGUIElementAnimator ea = new SimpleGUIElementAnimator(animColorDelayTime,animColors,animColorTimes);
				mesh.animateColors(ea);		
			}
			
		}
					
		
		
		if(doSetPos)
		{
			elem.setPositionGuiRelative(targetPos);
		}
		
		
		if(doAnimateToPos)
		{
			SimpleGUIElementAnimator ea = new SimpleGUIElementAnimator(animDelayTime,animPositions,animTimes);
			elem.animateToPositionGuiRelative(ea);
		}
		
		
		if(positionOp != TransformAnimator.TransformOp.OFF)
		{
			
			
			// Both end points are offsets from the local position at the moment of the call, so
			// each call measures from wherever the element is now.
			elem.animateLocalPos(positionOp,elem.getTransform().localPosition + vPos1,elem.getTransform().localPosition + vPos2, 0.0F,posAnimTime);	
			
		}
		
		if(scaleOp != TransformAnimator.TransformOp.OFF)
		{
			elem.animateScale(scaleOp,vScale1,vScale2, 0.0F, scaleAnimTime);
		}
		
		
		if(doSound)
		{
			// Invoke calls playSound by name after soundDelayTime seconds.
			Invoke("playSound",soundDelayTime);
		}
		
	}
	
	public void playSound()
	{
		if(soundClip != null)
		{
			audioSrc.PlayOneShot(soundClip);
		}
	}

}
