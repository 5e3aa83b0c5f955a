// Stand-in for UnityEngine.Collider, BoxCollider, SphereCollider and MeshCollider: shapes answered by their world AABB.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		// World axis-aligned box around the shape.
		public virtual Bounds bounds { get { return boxBounds(Vector3.zero, Vector3.one); } }

		internal Bounds boxBounds(Vector3 localCenter, Vector3 localSize)
		{
			Transform t = transform;
			Vector3 e = localSize * 0.5f;
			Bounds b = new Bounds(t.TransformPoint(localCenter - e), Vector3.zero);
			for (int i = 1; i < 8; i++)
				b.Encapsulate(t.TransformPoint(localCenter + new Vector3((i & 1) != 0 ? e.x : -e.x, (i & 2) != 0 ? e.y : -e.y, (i & 4) != 0 ? e.z : -e.z)));
			return b;
		}

		internal bool live { get { return this != null && enabled && gameObject.activeInHierarchy; } }

		// The Rigidbody on this object or the nearest parent that has one.
		public Rigidbody attachedRigidbody {
			get {
				for (Transform t = transform; t != null; t = t.parent) {
					Rigidbody rb = t.GetComponent<Rigidbody>();
					if (rb != null) return rb;
				}
				return null;
			}
		}

		public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			float d;
			Bounds b = bounds;
			if (!b.IntersectRay(ray, out d) || d > distance) return false;
			hitInfo = Physics.makeHit(this, b, ray, d);
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;
		public override Bounds bounds { get { return boxBounds(center, size); } }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		public override Bounds bounds {
			get {
				Vector3 s = transform.lossyScale;
				float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
				return new Bounds(transform.TransformPoint(center), new Vector3(r, r, r) * 2f);
			}
		}
	}

	// The stand-in has no mesh data to collide with: a MeshCollider takes the unit box of its transform.
	public class MeshCollider : Collider
	{
	}
}
