// stand-in of UnityEngine.GUI, GUILayout, GUIStyle, Gizmos and GL: OnGUI draws into UnityHost.GuiLabels
namespace UnityEngine
{
	/// <summary>
	/// Nothing is drawn: labels and text fields only record their text, buttons ask
	/// UnityHost.GuiButton, and layout, scroll and gizmo calls do nothing.
	/// </summary>
	public class GUIStyle
	{
	}

	public sealed class GUILayoutOption
	{
	}

	public class GUI
	{
		public static bool Button(Rect position, string text) { return UnityHost.GuiButton(text); }
		public static void Label(Rect position, string text) { UnityHost.mGuiDrawing.Add(text); }
		public static string TextField(Rect position, string text) { UnityHost.mGuiDrawing.Add(text); return text; }
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) { return scrollPosition; }
		public static void EndScrollView() { }
	}

	public sealed class GUILayout
	{
		public static bool Button(string text, params GUILayoutOption[] options) { return UnityHost.GuiButton(text); }
		public static void Label(string text, params GUILayoutOption[] options) { UnityHost.mGuiDrawing.Add(text); }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { UnityHost.mGuiDrawing.Add(text); }
		public static void Space(float pixels) { }
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
	}

	public sealed class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}

	public sealed class GL
	{
		public static void InvalidateState() { }
	}
}
