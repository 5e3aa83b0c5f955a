/*
 * Writes meshes as Wavefront OBJ text: vertex, normal and UV lines, then triangle faces per
 * submesh, or only vertices and faces for raw arrays; the file overloads write that text with a
 * StreamWriter, replacing any existing file.
 */
using System.IO;
using System.Text;
using UnityEngine;

namespace Pathfinding.Serialize {
	public class ObjExporter {
		public static string MeshToString (Mesh m) {
			StringBuilder sb = new StringBuilder ();

			sb.Append ("g ").Append (m.name).Append ("\n");
			foreach (Vector3 v in m.vertices) {
				sb.Append (string.Format ("v {0} {1} {2}\n", v.x, v.y, v.z));
			}
			sb.Append ("\n");
			foreach (Vector3 v in m.normals) {
				sb.Append (string.Format ("vn {0} {1} {2}\n", v.x, v.y, v.z));
			}
			sb.Append ("\n");
			foreach (Vector2 v in m.uv) {
				// The cast to Vector3 only adds z = 0, and only x and y are written.
				var vv = (Vector3)v;
				sb.Append (string.Format ("vt {0} {1}\n", vv.x, vv.y));
			}

			for (int j = 0; j < m.subMeshCount; j++) {
				sb.Append ("\n");

				int[] triangles = m.GetTriangles (j);
				for (int i = 0; i < triangles.Length; i += 3) {
					// OBJ indices start at 1, so mesh index 0 becomes 1; each corner uses the same
					// index for position, UV and normal, since Unity meshes keep these arrays
					// parallel.
					sb.Append (string.Format ("f {0}/{0}/{0} {1}/{1}/{1} {2}/{2}/{2}\n",
											 triangles [i] + 1, triangles [i + 1] + 1, triangles [i + 2] + 1));
				}
			}
			return sb.ToString ();
		}
		public static string MeshToString (Vector3[] vertices, int[] triangles) {
			StringBuilder sb = new StringBuilder ();
			for (int i = 0; i < vertices.Length; i++) {
				Vector3 v = vertices [i];
				sb.Append (string.Format ("v {0} {1} {2}\n", v.x, v.y, v.z));
			}

			for (int i = 0; i < triangles.Length; i += 3) {
				sb.Append (string.Format ("f {0} {1} {2}\n", triangles [i] + 1, triangles [i + 1] + 1, triangles [i + 2] + 1));
			}

			return sb.ToString ();
		}

		public static void MeshToFile (Mesh m, string filename) {
			using (StreamWriter sw = new StreamWriter (filename)) {
				sw.Write (MeshToString (m));
			}
		}

		public static void MeshToFile (Vector3[] vertices, int[] triangles, string filename) {
			using (StreamWriter sw = new StreamWriter (filename)) {
				sw.Write (MeshToString (vertices, triangles));
			}
		}
	}
}
