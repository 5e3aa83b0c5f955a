using UnityEngine;

public class MeshInstance {
	public int matIndex;
	public Vector3 pos;
	public Vector3[] vertices;
	public Vector2[] uv;
	public int[] triangles;
	
	public MeshInstance(Vector3 pos, int matIndex) {
		this.pos = pos;
		this.matIndex = matIndex;
	}
	
	// captures the compiled mesh in this instance
	// after it has been multiplied through its matrix, including
	// position offset
	public void compileMesh(Matrix4x4 matrix, Mesh mesh) {
		// recompile vertex positions
		this.vertices = mesh.vertices;
		for(int i=0; i<vertices.Length; i++) {
			// MultiplyPoint3x4 applies rotation, scale and translation but no projection.
			vertices[i] = matrix.MultiplyPoint3x4(vertices[i]);
		}
		
		// copy triangulation
		this.uv = mesh.uv;
		this.triangles = mesh.triangles;
	}
	
	/// <summary>
	/// Write order must match loadFromStream field for field: matIndex, pos, vertices, uv,
	/// triangles.
	/// </summary>
	public void saveToStream(FileWriteStream st) {
		st.writeInt(matIndex);
		st.writeVector3(pos);
		st.writeVector3Array(vertices);
		st.writeVector2Array(uv);
		st.writeIntArray(triangles);
	}
	
	public void loadFromStream(FileReadStream st) {
		matIndex = st.readInt();
		pos = st.readVector3();
		vertices = st.readVector3Array();
		uv = st.readVector2Array();
		triangles = st.readIntArray();
	}
}
