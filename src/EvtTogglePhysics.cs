using UnityEngine;

/// <summary>
/// Toggles physics on or off for the specified array of GameObjects.
/// Objects must have a rigidbody attached.
/// </summary>
public class EvtTogglePhysics : CutSceneEvent
{
	protected bool enablePhysics;
	protected GameObject[] objects;

	public static EvtTogglePhysics create(bool enablePhysics, GameObject[] objects)
	{
		EvtTogglePhysics a = (EvtTogglePhysics)ScriptableObject.CreateInstance(typeof(EvtTogglePhysics));
		a.objects = objects;
		a.enablePhysics = enablePhysics;
		return a;
	}
	
	public override void onActivate(CutScene cs)
	{
		for (int i = 0; i < objects.Length; i++) {
			if (objects[i] != null && objects[i].rigidbody != null) {
				// Kinematic bodies ignore physics, so enabling physics means isKinematic false.
				// Null entries and objects without a rigidbody are skipped.
				objects[i].rigidbody.isKinematic = (!enablePhysics); 
			}
		} 
		setComplete();
	}
}
