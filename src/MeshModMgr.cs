using UnityEngine;

/// <summary>
/// Holds the MeshModifiers of a customizable head and rebuilds the head mesh from its original
/// vertices plus every modifier. The modifier values are saved with the player.
/// </summary>
public class MeshModMgr : MonoBehaviour {
	protected MeshModifier[] modifiers;
	protected Vector3[] baseVertices;

	void Awake() {
		modifiers = GetComponentsInChildren<MeshModifier>();
		foreach (MeshModifier mm in modifiers) {
			mm.mgr = this;
		}
	}

	public MeshModifier getById(string id) {
		foreach (MeshModifier mm in modifiers) {
			if (mm.id == id) {
				return mm;
			}
		}
		return null;
	}

	public void recalcMesh() {
		MeshFilter mf = GetComponent<MeshFilter>();
		if (mf == null) {
			return;
		}
		Mesh mesh = mf.mesh;
		if (baseVertices == null) {
			baseVertices = mesh.vertices;
		}
		Vector3[] vertices = (Vector3[])baseVertices.Clone();
		foreach (MeshModifier mm in modifiers) {
			mm.apply(baseVertices, vertices);
		}
		mesh.vertices = vertices;
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
	}

	/// <summary>
	/// Takes the values of the modifiers with matching ids, then rebuilds the mesh.
	/// </summary>
	public void copyMeshModifierDataFrom(MeshModMgr other) {
		foreach (MeshModifier mm in modifiers) {
			MeshModifier src = other.getById(mm.id);
			if (src != null) {
				mm.currentMod = src.currentMod;
			}
		}
		recalcMesh();
	}

	protected string getDataId(MeshModifier mm) {
		return "MeshMod." + mm.id;
	}

	public void saveData(DataTable dt) {
		foreach (MeshModifier mm in modifiers) {
			dt.setFloat(getDataId(mm), mm.currentMod);
		}
	}

	public void loadData(DataTable dt) {
		foreach (MeshModifier mm in modifiers) {
			mm.currentMod = dt.getFloat(getDataId(mm), 0f);
		}
	}
}
