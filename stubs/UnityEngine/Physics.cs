// Stand-in for UnityEngine.Physics and RaycastHit: queries against the world AABBs of enabled colliders on active objects,
// plus the per-frame trigger messages (OnTriggerEnter/Stay/Exit) for CharacterControllers and Rigidbodies.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public const int AllLayers = -1;

		static List<Collider> candidates(int layerMask)
		{
			List<Collider> list = new List<Collider>();
			foreach (Collider c in Object.liveObjects<Collider>())
				if (c.enabled && ((1 << c.gameObject.layer) & layerMask) != 0) list.Add(c);
			return list;
		}

		// Hit on box b at distance d along the ray; the normal is the box face nearest the hit point.
		internal static RaycastHit makeHit(Collider c, Bounds b, Ray ray, float d)
		{
			RaycastHit hit = new RaycastHit();
			hit.collider = c;
			hit.distance = d;
			hit.point = ray.GetPoint(d);
			Vector3 n = Vector3.zero, lo = b.min, hi = b.max, p = hit.point;
			float best = float.MaxValue;
			for (int i = 0; i < 3; i++) {
				if (Mathf.Abs(p[i] - lo[i]) < best) { best = Mathf.Abs(p[i] - lo[i]); n = Vector3.zero; n[i] = -1f; }
				if (Mathf.Abs(p[i] - hi[i]) < best) { best = Mathf.Abs(p[i] - hi[i]); n = Vector3.zero; n[i] = 1f; }
			}
			hit.normal = n;
			return hit;
		}

		// Boxes grown by halfExtents are hit by the ray: a box (or sphere, as its box) swept along the ray.
		// A plain ray (zero extents) skips colliders that contain its origin, as Unity's raycasts do.
		static List<RaycastHit> sweep(Vector3 origin, Vector3 halfExtents, Vector3 direction, float distance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			Ray ray = new Ray(origin, direction);
			bool isRay = halfExtents == Vector3.zero;
			foreach (Collider c in candidates(layerMask)) {
				Bounds b = c.bounds;
				Bounds grown = new Bounds(b.center, b.size + halfExtents * 2f);
				float d;
				if (isRay && b.Contains(origin)) continue;
				if (!grown.IntersectRay(ray, out d) || d > distance) continue;
				RaycastHit hit = makeHit(c, grown, ray, d);
				if (!isRay) hit.point = b.ClosestPoint(hit.point);
				hits.Add(hit);
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hit;
			return Raycast(origin, direction, out hit, distance, layerMask);
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			List<RaycastHit> hits = sweep(origin, Vector3.zero, direction, distance, layerMask);
			hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
			return hits.Count > 0;
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, distance, layerMask);
		}

		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return sweep(origin, new Vector3(radius, radius, radius), direction, distance, layerMask).ToArray();
		}
		public static RaycastHit[] CapsuleCastAll(Vector3 point1, Vector3 point2, float radius, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			Bounds cap = new Bounds(point1, Vector3.zero);
			cap.Encapsulate(point2);
			return sweep(cap.center, cap.extents + new Vector3(radius, radius, radius), direction, distance, layerMask).ToArray();
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
		{
			List<Collider> found = new List<Collider>();
			foreach (Collider c in candidates(layerMask))
				if (c.bounds.SqrDistance(position) <= radius * radius) found.Add(c);
			return found.ToArray();
		}

		// Same object, same rigidbody, or one a parent of the other: parts of one body never touch each other.
		internal static bool related(Collider a, Collider b)
		{
			if (a.gameObject == b.gameObject) return true;
			Rigidbody ra = a.attachedRigidbody;
			if (ra != null && ra == b.attachedRigidbody) return true;
			for (Transform t = a.transform.parent; t != null; t = t.parent) if (t == b.transform) return true;
			for (Transform t = b.transform.parent; t != null; t = t.parent) if (t == a.transform) return true;
			return false;
		}

		// mover collider -> trigger collider pairs that overlapped last frame
		static HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();

		// Called by the frame loop once a frame after Update.
		internal static void processTriggers()
		{
			List<Collider> movers = new List<Collider>();
			foreach (CharacterController cc in Object.liveObjects<CharacterController>())
				if (cc.enabled) movers.Add(cc);
			foreach (Rigidbody rb in Object.liveObjects<Rigidbody>())
				foreach (Collider c in rb.GetComponentsInChildren<Collider>())
					if (c.live && c.attachedRigidbody == rb && !movers.Contains(c)) movers.Add(c);
			List<Collider> triggers = new List<Collider>();
			foreach (Collider c in Object.liveObjects<Collider>())
				if (c.enabled && c.isTrigger) triggers.Add(c);

			HashSet<KeyValuePair<Collider, Collider>> now = new HashSet<KeyValuePair<Collider, Collider>>();
			foreach (Collider m in movers) {
				Bounds mb = m.bounds;
				foreach (Collider t in triggers) {
					if (m == t || related(m, t) || now.Contains(new KeyValuePair<Collider, Collider>(t, m))) continue;
					if (mb.Intersects(t.bounds)) now.Add(new KeyValuePair<Collider, Collider>(m, t));
				}
			}
			List<KeyValuePair<string, KeyValuePair<Collider, Collider>>> events = new List<KeyValuePair<string, KeyValuePair<Collider, Collider>>>();
			foreach (KeyValuePair<Collider, Collider> p in now)
				events.Add(new KeyValuePair<string, KeyValuePair<Collider, Collider>>(touching.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter", p));
			foreach (KeyValuePair<Collider, Collider> p in touching)
				if (!now.Contains(p)) events.Add(new KeyValuePair<string, KeyValuePair<Collider, Collider>>("OnTriggerExit", p));
			touching = now;
			foreach (KeyValuePair<string, KeyValuePair<Collider, Collider>> e in events) {
				send(e.Value.Value, e.Key, e.Value.Key);
				send(e.Value.Key, e.Key, e.Value.Value);
			}
		}

		// The message goes to the collider's object and, when it is part of a rigidbody on a parent, to that object too.
		static void send(Collider self, string message, Collider other)
		{
			if (self == null || !self.gameObject.activeInHierarchy) return;
			GameObject go = self.gameObject;
			go.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
			Rigidbody rb = self.attachedRigidbody;
			if (rb != null && rb.gameObject != go && rb.gameObject.activeInHierarchy)
				rb.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
		}
	}
}
