/*
 * Writes fog color and near and far distances into the listed materials, taken from its own fields
 * or from RenderSettings. It also sets the maximum LOD of a fixed set of fog shaders by device
 * generation. onConfigure takes the device path, which edits the listed materials themselves, or
 * in the editor edits only per-renderer copies. runShaderDebug hides all renderers and shows them
 * again shader by shader.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


[System.Serializable]
public class DebugShaderConfig{
	public Shader shader;
	public bool enableRenderer=true;
}


public class ConfigureFog : MonoBehaviour {
	
	public bool autoConfigureOnWake;
	
	public Material[] mats;

	public bool overrideRenderSettings;
	public Color fogColor;
	public float fogStartDistance;
	public float fogEndDistance = 200;
	
	public bool simulateDevice;
	
	public bool noFogZone;
	
	/// <summary>
	/// Generations below this threshold get the low LOD. No-fog zones pass 100 instead, putting
	/// generations under 100 on the low LOD.
	/// </summary>
	public static int DEFAULT_MIN_DEVICE_GEN_FOG = 3;
	


	public bool doShaderDebug;
	
	
	void Awake()
	{
		if(autoConfigureOnWake)
		{
			onConfigure();
		}
	}
	
	public void onConfigure()
	{
		// simulateDevice forces the device path even in the editor.
		if(simulateDevice)
		{
			configureForDevice();
		}
		else if(Application.isEditor)
		{
			configureForEditor();
		}
		else
		{
			configureForDevice();
		}
		
		// Runs after either path, so in the editor the default threshold replaces a no-fog-zone
		// value of 100.
		if(Application.isEditor){
			configureShaders(DEFAULT_MIN_DEVICE_GEN_FOG);
		}
		
	}
	public static void configureShaders(int minFogGen)
	{
		List<string> shaders = new List<string>();
		shaders.Add("Mobile/Diffuse Fast Fog");
		shaders.Add("Mobile/Diffuse Fast Fog 2-Sided");
		shaders.Add("Mobile/Fast Fog Colored");
		shaders.Add("Mobile/UnlitVertexAlpha Wind and Fast Fog");
		shaders.Add("Mobile/Nature Wind AlphaXTex Fast Fog");
		shaders.Add("Mobile/Nature Wind AlphaX");
		shaders.Add("Mobile/Nature Wind AlphaXTex");
		
		
		// Shaders that can't be found are logged and skipped.
		foreach(string shaderName in shaders)
		{
			Shader shader = Shader.Find(shaderName);
			if(shader==null)
			{
				print("could not find shader: "+shaderName);
				continue;
			}
			print("Configuring shader: "+shaderName);
			// With minFogGen 3, generation 2 gets SHADER_LOD_LOW and generation 3 gets
			// SHADER_LOD_HIGH.
			if(GameMgr.DEVICE_GEN < minFogGen)
			{
				shader.maximumLOD = MyGameMgr.SHADER_LOD_LOW;
			}
			else
			{
				shader.maximumLOD = MyGameMgr.SHADER_LOD_HIGH;	
			}
			
			print("Configured shader MAX LOD: "+shader.maximumLOD);
		}
		
	}
	
	
	protected void configureForEditor()
	{
		// Distinct set of the listed materials, used to match each renderer's shared materials.
		List<Material> myMats = new List<Material>();
		for(int i = 0; i < mats.Length; i++)
		{
			if(!myMats.Contains(mats[i]))
			{
				myMats.Add(mats[i]);
			}
		}

		List<int> matIndexesToConfigure = new List<int>();
		
		//we don't want to configure the instance materials that we are using
		//ONLY the assets in the scene. If we're in editor mode, we can get the objects
		//this way
		MeshRenderer[] allRenderers = FindObjectsOfType(typeof(MeshRenderer)) as MeshRenderer[];
		for(int j = 0; j < allRenderers.Length; j++)
		{
			matIndexesToConfigure.Clear();
			
			// Shared materials are only read for matching, so renderers holding none of the listed
			// materials get no copies.
			Material[] sharedMats = allRenderers[j].sharedMaterials;
			
			for(int k = 0; k < sharedMats.Length; k++)
			{
				if(myMats.Contains(sharedMats[k]))
				{
					matIndexesToConfigure.Add(k);
				}
			}
			
			if(matIndexesToConfigure.Count > 0)
			{
				// Reading materials yields per-renderer copies in the same slot order, so the
				// shared indexes still line up; assigning them back applies the edits to this
				// renderer only.
				Material[] instanceMats = allRenderers[j].materials;
				
				foreach(int index in matIndexesToConfigure)
				{
					configureMaterial(instanceMats[index]);
				}
				
				allRenderers[j].materials = instanceMats;
			}
			
		}
	}
	
	
	protected void configureForDevice()
	{
		for(int i = 0; i < mats.Length; i++)
		{
			// Edits the listed assets directly, which affects every renderer sharing them.
			configureMaterial(mats[i]);
		}
		
		if(noFogZone){
			configureShaders(100);
		}else{
			configureShaders(DEFAULT_MIN_DEVICE_GEN_FOG);
		}
	}
	
	protected void configureMaterial(Material mat)
	{
		// Null entries in mats are skipped.
		if(mat == null)
		{
			return;	
		}
		
		// overrideRenderSettings picks this component's fog values over the scene's
		// RenderSettings.
		if(overrideRenderSettings)
		{
			mat.SetColor("_FogColor", fogColor);
			mat.SetFloat("_FogNear", fogStartDistance);
			mat.SetFloat("_FogFar", fogEndDistance);
		}
		else
		{
			mat.SetColor("_FogColor", RenderSettings.fogColor);
			mat.SetFloat("_FogNear", RenderSettings.fogStartDistance);
			mat.SetFloat("_FogFar", RenderSettings.fogEndDistance);
		}
	}
	
	
	/// <summary>
	/// True when every fog property the material has matches the chosen source. Properties it lacks
	/// count as matching, and outside the editor the result is always false.
	/// </summary>
	protected bool isAlreadyConfigured(Material mat)
	{
		if(!Application.isEditor)
		{
			return false;	
		}
		
		
		if(mat.HasProperty("_FogColor"))
		{
			Color fogCol = mat.GetColor("_FogColor");
			
			if(overrideRenderSettings)
			{
				if(fogCol != fogColor)
				{
					return false;	
				}
			}
			else
			{
				if(fogCol != RenderSettings.fogColor)
				{
					return false;	
				}
			}
			
		}
		
		if(mat.HasProperty("_FogNear"))
		{
			float _FogNear = mat.GetFloat("_FogNear");
			
			if(overrideRenderSettings)
			{
				if(_FogNear != fogStartDistance)
				{
					return false;	
				}
			}
			else
			{
				if(_FogNear != RenderSettings.fogStartDistance)
				{
					return false;	
				}
			}
		}
		
		if(mat.HasProperty("_FogFar"))
		{
			float _FogFar = mat.GetFloat("_FogFar");
			
			
			if(overrideRenderSettings)
			{
				if(_FogFar != fogEndDistance)
				{
					return false;	
				}
			}
			else
			{
				if(_FogFar != RenderSettings.fogEndDistance)
				{
					return false;	
				}
			}
		}
		
		return true;
	}
	
	
	
	
	
	//------------------------------
	//	EXPERIMENTAL CODE
	//------------------------------
	protected void runShaderDebug()
	{	
		// Collects each distinct shader name used by mesh and skinned mesh renderers.
		List<string> foundShaders = new List<string>();
		
		MeshRenderer[] allRenderers = FindObjectsOfType(typeof(MeshRenderer)) as MeshRenderer[];
		for(int j = 0; j < allRenderers.Length; j++)
		{
			Material[] mats = allRenderers[j].sharedMaterials;
			
			for(int k = 0; k < mats.Length; k++)
			{
				string shaderName = mats[k].shader.name;
			
				if(!foundShaders.Contains(shaderName))
				{
					foundShaders.Add(shaderName);
				}
			}
			
		}
		
		SkinnedMeshRenderer[] allSkinnedRenderers = FindObjectsOfType(typeof(SkinnedMeshRenderer)) as SkinnedMeshRenderer[];
		for(int j = 0; j < allSkinnedRenderers.Length; j++)
		{
			Material[] mats = allSkinnedRenderers[j].sharedMaterials;
			
			for(int k = 0; k < mats.Length; k++)
			{
				string shaderName = mats[k].shader.name;
			
				if(!foundShaders.Contains(shaderName))
				{
					foundShaders.Add(shaderName);
				}
			}
			
		}
		
		
		List<Shader> foundShaderObjs = new List<Shader>();
		foreach(string name in foundShaders)
		{
			foundShaderObjs.Add(Shader.Find(name));
		}
		
		DebugShaderConfig[] debugShaderConfigs = new DebugShaderConfig[foundShaderObjs.Count];
		for(int i = 0; i < foundShaderObjs.Count; i++)
		{
			debugShaderConfigs[i]  = new DebugShaderConfig();
			debugShaderConfigs[i].shader = foundShaderObjs[i];
			debugShaderConfigs[i].enableRenderer = false;
		}
		
		// Everything is hidden first, then the coroutine brings renderers back one shader at a
		// time.
		disableAllRenderers();
		StartCoroutine(coEnableRenderers(debugShaderConfigs));
		
	}
	
	protected void disableAllRenderers()
	{
		GameObject[] all = FindObjectsOfType(typeof(GameObject)) as GameObject[];
		Debug.Log("Found total of "+all.Length+" game objects");
		for(int i = 0; i < all.Length; i++)
		{
			if(all[i].renderer!=null){
				all[i].renderer.enabled = false;
			}
		}
		
	}
	
	protected IEnumerator coEnableRenderers(DebugShaderConfig[] shaderConfigs)
	{
		foreach(DebugShaderConfig config in shaderConfigs)
		{
			// Rescans every step and enables each renderer with a material on this shader.
			// Renderers enabled in earlier steps stay on.
			GameObject[] all = FindObjectsOfType(typeof(GameObject)) as GameObject[];
			
			
			print("Enabling shader: "+config.shader.name);
			for(int i = 0; i < all.Length; i++)
			{
				if(all[i].renderer!=null)
				{
					Material[] mats = all[i].renderer.sharedMaterials;
					for(int j = 0; j < mats.Length; j++)
					{
						if(mats[j].shader == config.shader)
						{
							all[i].renderer.enabled = true;
						}
					}
				}
				
			}
			
			if(WarmupCam.instance!=null)
			{
				WarmupCam.instance.warmUp();
			}
			// Each shader stays on alone for eight seconds after the optional warm-up before the
			// next one is added.
			yield return new WaitForSeconds(8f);//leave enabled for X seconds.
		}
		
	}

}
