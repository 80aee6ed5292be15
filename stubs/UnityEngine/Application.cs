// Stand-in for Unity's Application: level loading through the host's scene builders, platform facts the host sets, web-page bridge, log callback.
using System;
using System.IO;
using UnityEngine.Hosting;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		internal static string loadedLevelNameValue = "";
		internal static LogCallback logCallback;

		/// <summary>
		/// Settable here, and WindowsPlayer until set. Unity's platform is read-only and reports
		/// the platform the game runs on.
		/// </summary>
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsPlayer;
		public static string dataPath { get; set; } = DefaultDataPath;
		public static string absoluteURL { get; set; } = "";
		public static string srcValue { get; set; } = "";
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		/// <summary>
		/// Always false here, where Unity gives true for a game run inside its editor.
		/// </summary>
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static int targetFrameRate { get; set; } = -1;
		public static bool runInBackground { get; set; }

		static string DefaultDataPath { get { return Path.Combine(AppContext.BaseDirectory, "Data"); } }

		public static string loadedLevelName { get { return loadedLevelNameValue; } }
		public static int loadedLevel { get { return Scenes.BuildOrder.IndexOf(loadedLevelNameValue); } }
		public static int levelCount { get { return Scenes.BuildOrder.Count; } }

		public static void LoadLevel(string name) { Runtime.RequestLoad(name, false, null); }
		public static void LoadLevel(int index) { LoadLevel(LevelName(index)); }
		public static void LoadLevelAdditive(string name) { Runtime.RequestLoad(name, true, null); }
		public static void LoadLevelAdditive(int index) { LoadLevelAdditive(LevelName(index)); }

		public static AsyncOperation LoadLevelAsync(string name)
		{
			var op = new AsyncOperation();
			Runtime.RequestLoad(name, false, op);
			return op;
		}

		public static AsyncOperation LoadLevelAsync(int index) { return LoadLevelAsync(LevelName(index)); }

		public static AsyncOperation LoadLevelAdditiveAsync(string name)
		{
			var op = new AsyncOperation();
			Runtime.RequestLoad(name, true, op);
			return op;
		}

		static string LevelName(int index) { return index >= 0 && index < Scenes.BuildOrder.Count ? Scenes.BuildOrder[index] : "#" + index; }

		public static bool CanStreamedLevelBeLoaded(string name) { return Scenes.Get(name) != null; }
		public static bool CanStreamedLevelBeLoaded(int index) { return index >= 0 && index < levelCount; }
		public static float GetStreamProgressForLevel(string name) { return CanStreamedLevelBeLoaded(name) ? 1f : 0f; }
		public static float GetStreamProgressForLevel(int index) { return CanStreamedLevelBeLoaded(index) ? 1f : 0f; }

		public static void Quit()
		{
			if (Engine.QuitRequested) return;
			Engine.QuitRequested = true;
			Runtime.SendToAll("OnApplicationQuit", null);
			PlayerPrefs.Save();
		}

		public static void RegisterLogCallback(LogCallback handler) { logCallback = handler; }

		public static void ExternalEval(string script)
		{
			if (WebPage.Handler != null) WebPage.Handler(script);
			else Debug.Log("ExternalEval: " + script);
		}

		internal static void Reset()
		{
			loadedLevelNameValue = "";
			logCallback = null;
			platform = RuntimePlatform.WindowsPlayer;
			dataPath = DefaultDataPath;
			absoluteURL = srcValue = "";
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			targetFrameRate = -1;
			runInBackground = false;
		}
	}
}
