// Stands in for Unity's rendering classes (Renderer, Material, Shader, Mesh, Texture, Light, RenderSettings): they hold values and draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] mats;

		public bool enabled { get; set; } = true;
		public bool castShadows { get; set; } = true;
		public bool receiveShadows { get; set; } = true;

		// A renderer without assigned materials gets one blank default material, as art is missing.
		Material[] held { get { if (mats == null) mats = new Material[] { new Material(Shader.Find("Diffuse")) }; return mats; } }

		public Material[] sharedMaterials { get { return (Material[])held.Clone(); } set { mats = value == null ? new Material[0] : (Material[])value.Clone(); } }
		public Material sharedMaterial { get { return held.Length > 0 ? held[0] : null; } set { Material[] m = (Material[])held.Clone(); if (m.Length == 0) m = new Material[1]; m[0] = value; mats = m; } }

		// The first read of material/materials replaces the shared material by an instance owned by this renderer.
		public Material material { get { return held.Length > 0 ? instance(0) : null; } set { sharedMaterial = value; } }
		public Material[] materials
		{
			get { for (int i = 0; i < held.Length; i++) instance(i); return (Material[])mats.Clone(); }
			set { sharedMaterials = value; }
		}

		Material instance(int i)
		{
			if (mats[i] != null && mats[i].owner != this) {
				Material[] m = (Material[])mats.Clone();
				// The copy keeps the source material's name here, while Unity names such an
				// instanced material with " (Instance)" added.
				m[i] = new Material(mats[i]);
				m[i].owner = this;
				mats = m;
			}
			return mats[i];
		}

		internal virtual Mesh boundsMesh() { return null; }

		// World bounds of the mesh's local bounds, or an empty box at the transform without a mesh.
		public Bounds bounds
		{
			get {
				Mesh mesh = boundsMesh();
				if (mesh == null || mesh.vertexCount == 0) return new Bounds(transform.position, Vector3.zero);
				Bounds b = mesh.bounds;
				Vector3 mn = b.center - b.extents, mx = b.center + b.extents;
				Vector3 lo = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), hi = -lo;
				for (int i = 0; i < 8; i++) {
					Vector3 p = transform.TransformPoint(new Vector3((i & 1) == 0 ? mn.x : mx.x, (i & 2) == 0 ? mn.y : mx.y, (i & 4) == 0 ? mn.z : mx.z));
					lo = new Vector3(Math.Min(lo.x, p.x), Math.Min(lo.y, p.y), Math.Min(lo.z, p.z));
					hi = new Vector3(Math.Max(hi.x, p.x), Math.Max(hi.y, p.y), Math.Max(hi.z, p.z));
				}
				return new Bounds((lo + hi) * 0.5f, hi - lo);
			}
		}

	}

	public class MeshRenderer : Renderer
	{
		internal override Mesh boundsMesh() { MeshFilter f = GetComponent<MeshFilter>(); return f == null ? null : f.sharedMesh; }
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
		public Transform[] bones { get; set; } = new Transform[0];
		internal override Mesh boundsMesh() { return sharedMesh; }
	}

	public class TrailRenderer : Renderer
	{
		public float time { get; set; } = 5f;
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

		public int maximumLOD { get; set; } = -1;

		// The same name always gives the same shader object.
		public static Shader Find(string name)
		{
			Shader s;
			if (name == null) return null;
			// Any non-null name not seen before creates a new shader here, while Unity's
			// Shader.Find returns null for a shader it cannot find.
			if (!shaders.TryGetValue(name, out s)) {
				s = new Shader();
				s.name = name;
				shaders[name] = s;
			}
			return s;
		}
	}

	public class Material : Object
	{
		internal Renderer owner;
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

		public Shader shader { get; set; }
		public int renderQueue { get; set; } = 2000;

		Material() : this(Shader.Find("Diffuse")) { }

		public Material(Shader shader)
		{
			this.shader = shader;
			name = shader == null ? "" : shader.name;
			colors["_Color"] = Color.white;
			textures["_MainTex"] = null;
		}

		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			renderQueue = source.renderQueue;
			colors = new Dictionary<string, Color>(source.colors);
			floats = new Dictionary<string, float>(source.floats);
			textures = new Dictionary<string, Texture>(source.textures);
			offsets = new Dictionary<string, Vector2>(source.offsets);
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }

		public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }
		/// <summary>
		/// An unset property gives an all-zero color with no message here, while Unity logs an
		/// error for a color property the material does not have.
		/// </summary>
		public Color GetColor(string propertyName) { Color c; colors.TryGetValue(propertyName, out c); return c; }
		public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
		public float GetFloat(string propertyName) { float f; floats.TryGetValue(propertyName, out f); return f; }
		public void SetTexture(string propertyName, Texture value) { textures[propertyName] = value; }
		public Texture GetTexture(string propertyName) { Texture t; textures.TryGetValue(propertyName, out t); return t; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
		public Vector2 GetTextureOffset(string propertyName) { Vector2 v; offsets.TryGetValue(propertyName, out v); return v; }

		// A blank material has _Color and _MainTex; any other property exists once it has been set.
		public bool HasProperty(string propertyName)
		{
			return colors.ContainsKey(propertyName) || floats.ContainsKey(propertyName) || textures.ContainsKey(propertyName);
		}
	}

	public class Mesh : Object
	{
		internal object owner;
		Vector3[] verts = new Vector3[0], norms = new Vector3[0];
		Vector2[] uv0 = new Vector2[0], uv1 = new Vector2[0];
		Color[] cols = new Color[0];
		List<int[]> subs = new List<int[]> { new int[0] };

		public Mesh() { name = ""; }

		internal Mesh(Mesh m)
		{
			name = m.name;
			verts = m.verts; norms = m.norms; uv0 = m.uv0; uv1 = m.uv1; cols = m.cols;
			subs = new List<int[]>(m.subs);
			bounds = m.bounds;
		}

		static T[] copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }

		public Bounds bounds { get; set; }
		public int vertexCount { get { return verts.Length; } }
		// Like Unity, setting vertices recalculates the bounds.
		public Vector3[] vertices { get { return copy(verts); } set { verts = copy(value); RecalculateBounds(); } }
		public Vector3[] normals { get { return copy(norms); } set { norms = copy(value); } }
		public Vector2[] uv { get { return copy(uv0); } set { uv0 = copy(value); } }
		public Vector2[] uv2 { get { return copy(uv1); } set { uv1 = copy(value); } }
		public Color[] colors { get { return copy(cols); } set { cols = copy(value); } }

		public int subMeshCount
		{
			get { return subs.Count; }
			set { while (subs.Count < value) subs.Add(new int[0]); if (value < subs.Count) subs.RemoveRange(value, subs.Count - value); }
		}

		public int[] triangles
		{
			get { List<int> all = new List<int>(); foreach (int[] s in subs) all.AddRange(s); return all.ToArray(); }
			// Indices are not checked against the vertex count here, while Unity refuses triangles
			// that refer past the last vertex and logs an error.
			set { subs = new List<int[]> { copy(value) }; }
		}

		/// <summary>
		/// A submesh index outside the list throws here, while Unity logs an error instead of
		/// throwing.
		/// </summary>
		public int[] GetTriangles(int submesh) { return copy(subs[submesh]); }
		public void SetTriangles(int[] triangles, int submesh) { subs[submesh] = copy(triangles); }

		public void Clear()
		{
			verts = new Vector3[0]; norms = new Vector3[0];
			uv0 = new Vector2[0]; uv1 = new Vector2[0]; cols = new Color[0];
			subs = new List<int[]> { new int[0] };
			bounds = new Bounds();
		}

		public void RecalculateBounds()
		{
			if (verts.Length == 0) { bounds = new Bounds(); return; }
			Vector3 lo = verts[0], hi = verts[0];
			foreach (Vector3 p in verts) {
				lo = new Vector3(Math.Min(lo.x, p.x), Math.Min(lo.y, p.y), Math.Min(lo.z, p.z));
				hi = new Vector3(Math.Max(hi.x, p.x), Math.Max(hi.y, p.y), Math.Max(hi.z, p.z));
			}
			bounds = new Bounds((lo + hi) * 0.5f, hi - lo);
		}

		// Each vertex normal is the normalized sum of the face normals of its triangles.
		public void RecalculateNormals()
		{
			Vector3[] n = new Vector3[verts.Length];
			foreach (int[] t in subs) {
				for (int i = 0; i + 2 < t.Length; i += 3) {
					Vector3 f = Vector3.Cross(verts[t[i + 1]] - verts[t[i]], verts[t[i + 2]] - verts[t[i]]);
					n[t[i]] += f; n[t[i + 1]] += f; n[t[i + 2]] += f;
				}
			}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			norms = n;
		}
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }

		// The first read of mesh replaces the shared mesh by a copy owned by this filter.
		public Mesh mesh
		{
			get {
				if (sharedMesh == null || sharedMesh.owner != this) {
					// The copy keeps the shared mesh's name here, while Unity names the mesh it
					// creates on first access with " Instance" added.
					sharedMesh = sharedMesh == null ? new Mesh() : new Mesh(sharedMesh);
					sharedMesh.owner = this;
				}
				return sharedMesh;
			}
			set { sharedMesh = value; }
		}
	}

	public class Texture : Object
	{
		// Art is missing: a texture loaded as a placeholder is blank and 64 pixels square.
		protected Texture() { width = 64; height = 64; }

		public virtual int width { get; protected set; }
		public virtual int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		Texture2D() { }

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			name = "";
		}
	}

	public enum LightType { Spot = 0, Directional = 1, Point = 2 }

	public class Light : Behaviour
	{
		public LightType type { get; set; } = LightType.Point;
		public Color color { get; set; } = Color.white;
		public float intensity { get; set; } = 1f;
		public float range { get; set; } = 10f;
		public int cullingMask { get; set; } = -1;
	}

	public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }

	public static class RenderSettings
	{
		public static bool fog { get; set; }
		public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
		public static Color fogColor { get; set; } = new Color(0.5f, 0.5f, 0.5f, 1f);
		public static float fogDensity { get; set; } = 0.01f;
		public static float fogStartDistance { get; set; } = 0f;
		public static float fogEndDistance { get; set; } = 300f;
		public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
	}

	public class ParticleEmitter : Component
	{
		public bool enabled { get; set; } = true;
		public bool emit { get; set; } = true;
		public float minEmission { get; set; } = 50f;
		public float maxEmission { get; set; } = 50f;

		// Nothing is simulated or drawn.
		public void Emit() { }
		public void Emit(int count) { }
		public void ClearParticles() { }
	}
}
