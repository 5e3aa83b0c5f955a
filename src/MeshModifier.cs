using UnityEngine;

/// <summary>
/// One adjustable feature of a customizable head: vertices within radius of center move by
/// displacement scaled by currentMod (-1..1), fading out towards the edge of the radius.
/// </summary>
public class MeshModifier : MonoBehaviour {
	public string id;
	public float currentMod;
	public Vector3 center;
	public float radius = 0.05f;
	public Vector3 displacement;

	public MeshModMgr mgr;

	public void recalcMesh() {
		if (mgr != null) {
			mgr.recalcMesh();
		}
	}

	public void apply(Vector3[] baseVertices, Vector3[] vertices) {
		for (int i = 0; i < baseVertices.Length; i++) {
			float dist = Vector3.Distance(baseVertices[i], center);
			if (dist < radius) {
				vertices[i] += displacement * (currentMod * (1f - dist / radius));
			}
		}
	}
}
