// Stand-ins for Unity's immediate-mode GUI (GUI, GUILayout, GUIUtility, GUISkin, GUIStyle) and GUIText: nothing is drawn, controls are recorded to the host's ImGui, written from src/'s calls.
using UnityEngine.Hosting;

namespace UnityEngine
{
	public class GUIStyle
	{
		public string name { get; set; } = "";
		public int fontSize { get; set; }
	}

	public class GUISkin : Object
	{
		public GUIStyle GetStyle(string styleName) { return new GUIStyle { name = styleName }; }
	}

	public sealed class GUILayoutOption { }

	public static class GUI
	{
		static GUISkin currentSkin;

		public static GUISkin skin { get { return currentSkin ??= new GUISkin(); } set { currentSkin = value; } }
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		/// <summary>
		/// Controls in this stub still take queued clicks while this is false; Unity's controls
		/// ignore input while GUI.enabled is false.
		/// </summary>
		public static bool enabled { get; set; } = true;

		public static bool Button(Rect position, Texture image) { return ImGui.Button(image != null ? image.name : ""); }
		public static bool Button(Rect position, Texture image, GUIStyle style) { return Button(position, image); }
	}

	public static class GUIUtility
	{
		public static int hotControl { get; set; }

		/// <summary>
		/// This does nothing here, so GUI.matrix stays unchanged; Unity rotates GUI.matrix about
		/// the pivot.
		/// </summary>
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint) { }
	}

	public static class GUILayout
	{
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static void FlexibleSpace() { }
		public static void Space(float pixels) { }
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }

		public static void Label(string text, params GUILayoutOption[] options) { ImGui.Label(text); }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { ImGui.Label(text); }
		public static bool Button(string text, params GUILayoutOption[] options) { return ImGui.Button(text); }
		public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return ImGui.Button(text) ? !value : value; }

		public static string TextField(string text, params GUILayoutOption[] options) { text = Typed(text); ImGui.Label(text); return text; }
		public static string TextArea(string text, params GUILayoutOption[] options) { return TextField(text); }
		public static string PasswordField(string password, char maskChar, params GUILayoutOption[] options)
		{
			password = Typed(password);
			ImGui.Label(new string(maskChar, password.Length));
			return password;
		}

		/// <summary>A field takes the text typed for the label drawn just before it.</summary>
		static string Typed(string value) { return ImGui.TakeText(ImGui.Drawn.Count > 0 ? ImGui.Drawn[ImGui.Drawn.Count - 1] : null) ?? value; }

		public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options)
		{
			for (int i = 0; i < texts.Length; i++)
				if (ImGui.Button(texts[i]))
					selected = i;
			return selected;
		}
	}

	public class GUIText : Behaviour
	{
		public string text { get; set; } = "";
	}
}
