// Stands in for Unity's Camera: holds its settings and projects points between world, viewport and screen from its transform and Screen size; renders nothing.
using System;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

	public class Camera : Behaviour
	{
		float aspectSet;

		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float near { get { return nearClipPlane; } set { nearClipPlane = value; } }
		public float far { get { return farClipPlane; } set { farClipPlane = value; } }
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Color backgroundColor { get; set; } = new Color(0.192f, 0.302f, 0.475f, 0f);
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float[] layerCullDistances { get; set; } = new float[32];
		// Normalized viewport rectangle on the screen.
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

		public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } }
		public float pixelWidth { get { return pixelRect.width; } }
		public float pixelHeight { get { return pixelRect.height; } }
		// Width over height of the pixel rectangle unless set.
		public float aspect { get { return aspectSet > 0f ? aspectSet : (pixelHeight > 0f ? pixelWidth / pixelHeight : 1f); } set { aspectSet = value; } }

		// The first enabled camera on an active object tagged "MainCamera"; allCameras are the enabled ones on active objects.
		public static Camera main
		{
			get {
				foreach (Camera c in allCameras) if (c.gameObject.tag == "MainCamera") return c;
				return null;
			}
		}

		public static Camera[] allCameras
		{
			get { return liveObjects<Camera>().ToArray(); }
		}

		public static Camera current { get { return null; } }

		public void Render() { }

		// Half the view height at distance z in front of the camera.
		float halfHeight(float z) { return orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * Math.PI / 360.0); }

		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Transform t = transform;
			float h = halfHeight(v.z);
			return t.position + t.right * ((v.x * 2f - 1f) * h * aspect) + t.up * ((v.y * 2f - 1f) * h) + t.forward * v.z;
		}

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Transform t = transform;
			Vector3 d = p - t.position;
			float z = Vector3.Dot(d, t.forward);
			float h = halfHeight(z);
			return new Vector3(Vector3.Dot(d, t.right) / (h * aspect) * 0.5f + 0.5f, Vector3.Dot(d, t.up) / h * 0.5f + 0.5f, z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 p)
		{
			Rect r = pixelRect;
			return new Vector3((p.x - r.x) / r.width, (p.y - r.y) / r.height, p.z);
		}

		public Vector3 ViewportToScreenPoint(Vector3 v)
		{
			Rect r = pixelRect;
			return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 p) { return ViewportToWorldPoint(ScreenToViewportPoint(p)); }
		public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }

		// The ray starts on the near plane and points away from the eye (along forward when orthographic).
		public Ray ViewportPointToRay(Vector3 v)
		{
			Vector3 origin = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
			return new Ray(origin, orthographic ? transform.forward : (origin - transform.position).normalized);
		}

		public Ray ScreenPointToRay(Vector3 p) { return ViewportPointToRay(ScreenToViewportPoint(p)); }
	}
}
