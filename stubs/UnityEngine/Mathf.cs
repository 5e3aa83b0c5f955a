// Stand-in for UnityEngine.Mathf: float maths helpers.
namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = 3.14159265f;
		public const float Infinity = float.PositiveInfinity;
		public const float NegativeInfinity = float.NegativeInfinity;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;
		public static readonly float Epsilon = float.Epsilon;

		public static float Sin(float f) { return System.MathF.Sin(f); }
		public static float Cos(float f) { return System.MathF.Cos(f); }
		public static float Tan(float f) { return System.MathF.Tan(f); }
		public static float Asin(float f) { return System.MathF.Asin(f); }
		public static float Acos(float f) { return System.MathF.Acos(f); }
		public static float Atan(float f) { return System.MathF.Atan(f); }
		public static float Atan2(float y, float x) { return System.MathF.Atan2(y, x); }
		public static float Sqrt(float f) { return System.MathF.Sqrt(f); }
		public static float Pow(float f, float p) { return System.MathF.Pow(f, p); }
		public static float Exp(float f) { return System.MathF.Exp(f); }
		public static float Log(float f) { return System.MathF.Log(f); }
		public static float Abs(float f) { return System.Math.Abs(f); }
		public static int Abs(int v) { return System.Math.Abs(v); }
		public static float Min(float a, float b) { return a < b ? a : b; }
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static float Min(params float[] v) { float m = v.Length > 0 ? v[0] : 0f; foreach (float f in v) if (f < m) m = f; return m; }
		public static int Min(params int[] v) { int m = v.Length > 0 ? v[0] : 0; foreach (int f in v) if (f < m) m = f; return m; }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }
		public static float Max(params float[] v) { float m = v.Length > 0 ? v[0] : 0f; foreach (float f in v) if (f > m) m = f; return m; }
		public static int Max(params int[] v) { int m = v.Length > 0 ? v[0] : 0; foreach (int f in v) if (f > m) m = f; return m; }
		public static float Sign(float f) { return f >= 0f ? 1f : -1f; }
		public static float Floor(float f) { return System.MathF.Floor(f); }
		public static float Ceil(float f) { return System.MathF.Ceiling(f); }
		public static float Round(float f) { return System.MathF.Round(f); }
		public static int FloorToInt(float f) { return (int)System.MathF.Floor(f); }
		public static int CeilToInt(float f) { return (int)System.MathF.Ceiling(f); }
		public static int RoundToInt(float f) { return (int)System.MathF.Round(f); }

		public static float Clamp(float v, float min, float max) { return v < min ? min : (v > max ? max : v); }
		public static int Clamp(int v, int min, int max) { return v < min ? min : (v > max ? max : v); }
		public static float Clamp01(float v) { return Clamp(v, 0f, 1f); }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
		public static float LerpAngle(float a, float b, float t) { return a + DeltaAngle(a, b) * Clamp01(t); }
		public static float InverseLerp(float a, float b, float v) { return a != b ? Clamp01((v - a) / (b - a)) : 0f; }
		public static float MoveTowards(float cur, float target, float maxDelta) {
			return Abs(target - cur) <= maxDelta ? target : cur + Sign(target - cur) * maxDelta;
		}
		public static float Repeat(float t, float length) { return Clamp(t - Floor(t / length) * length, 0f, length); }
		public static float PingPong(float t, float length) { t = Repeat(t, length * 2f); return length - Abs(t - length); }
		public static float DeltaAngle(float cur, float target) {
			float d = Repeat(target - cur, 360f);
			return d > 180f ? d - 360f : d;
		}
		public static bool Approximately(float a, float b) {
			return Abs(b - a) < Max(1e-6f * Max(Abs(a), Abs(b)), Epsilon * 8f);
		}
	}
}
