/*
 * Holds a skinned mesh's bones at a captured pose and eases them back to the animated pose.
 * setMesh records the local position and rotation of the optional root body and of every bone.
 * Each LateUpdate runs after animation has moved the bones and pulls them toward the snapshot by
 * weight. setBlend holds that weight fixed, while animateBlend ramps it down over time.
 */
using System.Collections.Generic;
using UnityEngine;

// helper class to track bone snapshots (starting state)
public class BoneSnapshot {
	Transform t;
	Vector3 pos;
	Quaternion rot;
	
	public BoneSnapshot(Transform t) {
		this.t = t;
		capture();
	}
	
	public void capture() {
		pos = t.localPosition;
		rot = t.localRotation;
	}
	
	/// <summary>
	/// A weight of 1 restores the snapshot exactly, and 0 leaves the animated pose untouched.
	/// </summary>
	public void pose(float weight) {
		t.localPosition = Vector3.Lerp(t.localPosition, pos, weight);
		t.localRotation = Quaternion.Lerp(t.localRotation, rot, weight);
	}
}

public class BoneBlender : MonoBehaviour {
	protected BoneSnapshot[] snapshots;
	public float weight;

	// animation for blend
	protected float duration;
	protected float timeElapsed;
	protected bool blendOut;
	
	public void setMesh(SkinnedMeshRenderer rend, Rigidbody rootBody) {
		List<Transform> bones = new List<Transform>();
		if (rootBody != null) {
			bones.Add(rootBody.transform);
		}
		foreach (Transform bone in rend.bones) {
			bones.Add(bone);
		}

		int index = 0;
		// snapshots must be built here before weight rises above 0, because LateUpdate then walks
		// the array.
		snapshots = new BoneSnapshot[bones.Count];
		foreach (Transform bone in bones) {
			snapshots[index] = new BoneSnapshot(bone);
			index++;
		}
	}
	
	public void captureSnapshot() {
		for(int i = 0; i < snapshots.Length; i++) {
			snapshots[i].capture();
		}
	}
	public void setBlend(float weight) {
		this.weight = weight;
		blendOut = false;
	}
	public void animateBlend(float duration) {
		weight = 1.0f;
		timeElapsed = 0.0f;
		this.duration = duration;
		blendOut = true;
	}

    void LateUpdate() {
        if (weight > 0.0f) {
			// create the pose
			pose();

			// body rotation
			transform.localRotation = Quaternion.Slerp(transform.localRotation, Quaternion.identity, 1.0f - weight);

			// update time related attributes
			if (blendOut) {
				timeElapsed += Time.deltaTime;
				// The ramp is linear. With duration 0.5, weight is 1 - 0.5 = 0.5 after 0.25
				// seconds and reaches 0 at 0.5 seconds, after which posing stops.
				weight = 1.0f - (timeElapsed/duration);
			}
		} else {
			timeElapsed = 0.0f;
		} // weight check
	} // end LateUpdate

	protected void pose() {
		for(int i = 0; i < snapshots.Length; i++) {
			snapshots[i].pose(weight);
		}
	}

} // end BoneBlender
