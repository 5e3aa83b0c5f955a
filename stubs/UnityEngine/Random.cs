// Stand-in for UnityEngine.Random: seeded pseudo-random numbers.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random rng = new System.Random();
		static int m_seed;

		public static int seed { get { return m_seed; } set { m_seed = value; rng = new System.Random(value); } }
		/// <summary>
		/// NextDouble stays below 1, so value never returns 1 here, while Unity's Random.value can
		/// return 1.
		/// </summary>
		public static float value { get { return (float)rng.NextDouble(); } }

		// float range: min <= r <= max
		public static float Range(float min, float max) { return min + (max - min) * (float)rng.NextDouble(); }
		// int range: max exclusive (min when max <= min)
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }

		public static Vector3 insideUnitSphere {
			get {
				Vector3 v;
				do { v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); } while (v.sqrMagnitude > 1f);
				return v;
			}
		}
		public static Vector3 onUnitSphere {
			get {
				Vector3 v;
				do { v = insideUnitSphere; } while (v.sqrMagnitude < 1e-6f);
				return v.normalized;
			}
		}
		public static Vector2 insideUnitCircle {
			get {
				Vector2 v;
				do { v = new Vector2(Range(-1f, 1f), Range(-1f, 1f)); } while (v.sqrMagnitude > 1f);
				return v;
			}
		}
	}
}
