// Stand-in for UnityEngine.CharacterController and ControllerColliderHit: an upright capsule (taken as its box) that Move
// slides along the world axes, stopping at the boxes of other enabled, non-trigger colliders.
using System.Collections.Generic;

namespace UnityEngine
{
	[System.Flags]
	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

	public class ControllerColliderHit
	{
		public CharacterController controller { get; internal set; }
		public Collider collider { get; internal set; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
		public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public Vector3 moveDirection { get; internal set; }
		public float moveLength { get; internal set; }
	}

	public class CharacterController : Collider
	{
		const float skin = 1e-4f;

		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		public float height = 2f;
		/// <summary>
		/// Move never reads slopeLimit or stepOffset, so this stub neither stops at steep slopes
		/// nor climbs steps, unlike Unity's CharacterController, which does both.
		/// </summary>
		public float slopeLimit = 45f;
		public float stepOffset = 0.3f;

		// isGrounded: the last Move was stopped going down (CollisionFlags.Below).
		public bool isGrounded { get; private set; }
		public CollisionFlags collisionFlags { get; private set; }
		public Vector3 velocity { get; private set; }

		public override Bounds bounds {
			get {
				Vector3 s = transform.lossyScale;
				float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.z));
				float h = Mathf.Max(height * Mathf.Abs(s.y), 2f * r);
				return new Bounds(transform.position + Vector3.Scale(center, s), new Vector3(2f * r, h, 2f * r));
			}
		}

		static bool overlaps(Bounds a, Bounds b)
		{
			Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
			return amin.x < bmax.x - skin && amax.x > bmin.x + skin && amin.y < bmax.y - skin && amax.y > bmin.y + skin
				&& amin.z < bmax.z - skin && amax.z > bmin.z + skin;
		}

		// Moves x, then z, then y; each axis stops where its sweep would enter a solid box that did not overlap before the move.
		public CollisionFlags Move(Vector3 motion)
		{
			Bounds cur = bounds;
			List<Collider> solids = new List<Collider>();
			foreach (Collider c in Object.liveObjects<Collider>())
				if (c != this && c.enabled && !c.isTrigger && !Physics.related(this, c) && !overlaps(cur, c.bounds)) solids.Add(c);

			CollisionFlags flags = CollisionFlags.None;
			List<ControllerColliderHit> hits = new List<ControllerColliderHit>();
			Vector3 done = Vector3.zero;
			foreach (int axis in new int[] { 0, 2, 1 }) {
				float d = motion[axis];
				if (d == 0f) continue;
				Collider blocker = null;
				foreach (Collider c in solids) {
					Bounds cb = c.bounds;
					Vector3 step = Vector3.zero;
					step[axis] = d;
					Bounds target = cur;
					target.center += step;
					target.Encapsulate(cur);
					if (!overlaps(target, cb)) continue;
					float allowed = d > 0f ? cb.min[axis] - cur.max[axis] : cb.max[axis] - cur.min[axis];
					d = d > 0f ? Mathf.Max(0f, Mathf.Min(d, allowed)) : Mathf.Min(0f, Mathf.Max(d, allowed));
					blocker = c;
				}
				Vector3 moved = Vector3.zero;
				moved[axis] = d;
				cur.center += moved;
				done[axis] = d;
				if (blocker == null) continue;
				Vector3 n = Vector3.zero;
				n[axis] = motion[axis] > 0f ? -1f : 1f;
				flags |= axis != 1 ? CollisionFlags.Sides : (motion.y < 0f ? CollisionFlags.Below : CollisionFlags.Above);
				ControllerColliderHit hit = new ControllerColliderHit();
				hit.controller = this; hit.collider = blocker; hit.normal = n;
				hit.point = blocker.bounds.ClosestPoint(cur.center);
				hit.moveDirection = motion.normalized; hit.moveLength = motion.magnitude;
				hits.Add(hit);
			}
			transform.position += done;
			velocity = Time.deltaTime > 0f ? done / Time.deltaTime : Vector3.zero;
			collisionFlags = flags;
			isGrounded = (flags & CollisionFlags.Below) != 0;
			foreach (ControllerColliderHit hit in hits)
				if (gameObject != null) gameObject.SendMessage("OnControllerColliderHit", hit, SendMessageOptions.DontRequireReceiver);
			return flags;
		}
	}
}
