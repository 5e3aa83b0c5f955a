// Stands in for Unity's GUI pieces (GUIElement, GUITexture, TextMesh, Gizmos, GUILayout): they hold values and draw nothing.
namespace UnityEngine
{
	public class GUIElement : Behaviour
	{
		protected virtual Rect insetRect { get { return new Rect(0f, 0f, 0f, 0f); } }

		// The element sits at its transform's x/y in viewport space, offset by its pixel inset.
		public Rect GetScreenRect(Camera camera)
		{
			Rect screen = camera != null ? camera.pixelRect : new Rect(0f, 0f, Screen.width, Screen.height);
			Vector3 p = transform.position;
			Rect inset = insetRect;
			return new Rect(screen.x + p.x * screen.width + inset.x, screen.y + p.y * screen.height + inset.y, inset.width, inset.height);
		}

		public Rect GetScreenRect() { return GetScreenRect(null); }
		public bool HitTest(Vector3 screenPosition, Camera camera) { return GetScreenRect(camera).Contains(screenPosition); }
		public bool HitTest(Vector3 screenPosition) { return HitTest(screenPosition, null); }
	}

	public class GUITexture : GUIElement
	{
		public Color color { get; set; } = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Texture texture { get; set; }
		public Rect pixelInset { get; set; }
		protected override Rect insetRect { get { return pixelInset; } }
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public enum TextAlignment { Left, Center, Right }

	public class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
		public TextAnchor anchor { get; set; } = TextAnchor.UpperLeft;
		public TextAlignment alignment { get; set; } = TextAlignment.Left;
		public float characterSize { get; set; } = 1f;
	}

	// Editor drawing aids: nothing is drawn.
	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}

	public sealed class GUILayoutOption { }

	// Immediate-mode layout calls of the debug overlay: no input reaches them, so buttons stay unpressed and sliders keep their value.
	public static class GUILayout
	{
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static bool Button(string text, params GUILayoutOption[] options) { return false; }
		public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) { return value; }
		public static void Box(string text, params GUILayoutOption[] options) { }
	}
}
