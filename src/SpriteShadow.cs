using UnityEngine;

/// <summary>
/// Simple blob shadow: a flat quad of spriteSize with shadowMaterial kept on the ground under the
/// actor.
/// </summary>
public class SpriteShadow : MonoBehaviour {
	public Material shadowMaterial;
	public float spriteSize = 1f;

	protected Transform tShadow;
	protected Renderer shadowRenderer;
	protected RaycastHit hitInfo;

	void Start() {
		GameObject obj = new GameObject("SpriteShadow");
		obj.layer = MyGameMgr.LAYER_SIMPLE_SHADOW;
		Mesh mesh = obj.AddComponent<MeshFilter>().mesh;
		mesh.vertices = new Vector3[] { new Vector3(-0.5f, 0, -0.5f), new Vector3(-0.5f, 0, 0.5f), new Vector3(0.5f, 0, 0.5f), new Vector3(0.5f, 0, -0.5f) };
		mesh.uv = new Vector2[] { new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0) };
		mesh.SetTriangles(new int[] { 0, 1, 2, 0, 2, 3 }, 0);
		mesh.RecalculateBounds();
		shadowRenderer = obj.AddComponent<MeshRenderer>();
		shadowRenderer.sharedMaterials = new Material[] { shadowMaterial };
		tShadow = obj.transform;
		tShadow.parent = transform;
		tShadow.localScale = new Vector3(spriteSize, 1, spriteSize);
	}

	/// <summary>
	/// Follows the ground within 5 units below the actor; the blob hides when there is none.
	/// </summary>
	void LateUpdate() {
		int mask = (1 << MyGameMgr.LAYER_WORLD) | (1 << MyGameMgr.LAYER_WORLD_OBJECT) | (1 << MyGameMgr.LAYER_DEFAULT);
		if (Physics.Raycast(transform.position + Vector3.up, Vector3.down, out hitInfo, 6f, mask)) {
			shadowRenderer.enabled = true;
			tShadow.position = hitInfo.point + Vector3.up * 0.05f;
			tShadow.rotation = Quaternion.FromToRotation(Vector3.up, hitInfo.normal);
		} else {
			shadowRenderer.enabled = false;
		}
	}
}
