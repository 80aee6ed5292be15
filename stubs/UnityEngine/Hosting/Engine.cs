// Host-facing frame loop of the stand-in engine: the host (or a test) runs frames, the way Unity's player does.
using System.Collections.Generic;

namespace UnityEngine.Hosting
{
	public static class Engine
	{
		public static float FrameDeltaTime = 0.05f;
		public static bool QuitRequested;

		public static void RunFrame() { Runtime.RunFrame(); }

		public static void RunSeconds(float gameSeconds)
		{
			double target = Time.now + gameSeconds - 1e-5;
			float scale = Time.timeScale > 0f && Time.timeScale < 1f ? Time.timeScale : 1f;
			int cap = (int)(gameSeconds / (FrameDeltaTime * scale)) + 1;
			for (int i = 0; i < cap && Time.now < target; i++) RunFrame();
		}

		public static IEnumerable<GameObject> SceneObjects
		{
			get
			{
				foreach (GameObject g in Runtime.objects.ToArray())
					if (!g.destroyed && !g.IsAsset) yield return g;
			}
		}

		public static void Reset()
		{
			Runtime.Reset();
			Resources.assets.Clear();
			Scenes.Clear();
			Time.Reset();
			Input.Reset();
			ImGui.Reset();
			Network.Reset();
			Application.Reset();
			Screen.Reset();
			WebPage.Handler = null;
			QuitRequested = false;
		}
	}

	public static class Scenes
	{
		static readonly Dictionary<string, System.Action> builders = new Dictionary<string, System.Action>();
		static readonly List<string> order = new List<string>();

		public static IList<string> BuildOrder { get { return order; } }

		public static void Register(string name, System.Action build)
		{
			if (!builders.ContainsKey(name)) order.Add(name);
			builders[name] = build;
		}

		public static void Clear()
		{
			builders.Clear();
			order.Clear();
		}

		internal static System.Action Get(string name)
		{
			return name != null && builders.TryGetValue(name, out System.Action b) ? b : null;
		}
	}

	public static class Prefabs
	{
		public static GameObject MakeAsset(GameObject root)
		{
			root.transform.root.gameObject.assetFlag = true;
			return root;
		}
	}

	public static class WebPage
	{
		public static System.Action<string> Handler;
	}

	public static class ImGui
	{
		static readonly List<string> drawn = new List<string>();
		static readonly List<string> clicks = new List<string>();
		static readonly Dictionary<string, string> texts = new Dictionary<string, string>();

		public static List<string> Drawn { get { return drawn; } }

		public static void BeginFrame() { drawn.Clear(); }
		/// <summary>"label#n" clicks the n-th button drawn with that label.</summary>
		public static void QueueClick(string label) { clicks.Add(label); }

		/// <summary>Text typed into the field drawn next after the label; kept until that field takes it.</summary>
		public static void QueueText(string label, string text) { texts[label] = text; }

		public static string TakeText(string label)
		{
			if (label == null || !texts.TryGetValue(label, out string text)) return null;
			texts.Remove(label);
			return text;
		}

		public static bool Button(string label)
		{
			drawn.Add("[" + label + "]");
			return clicks.Count > 0 && (clicks.Remove(label) || clicks.Remove(label + "#" + drawn.FindAll(d => d == "[" + label + "]").Count));
		}

		public static void Label(string text) { drawn.Add(text); }

		internal static void EndFrame() { clicks.Clear(); }

		internal static void Reset()
		{
			drawn.Clear();
			clicks.Clear();
			texts.Clear();
		}
	}
}
