// Stand-in for Unity's Debug: log lines to the console and to the game's log callback.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		static bool inCallback;

		public static void Log(object message) { Write(message, LogType.Log, null); }
		/// <summary>
		/// The context object is ignored here; Unity uses it to link the console entry to that
		/// object.
		/// </summary>
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Write(message, LogType.Warning, null); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Write(message, LogType.Error, null); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception exception) { Write(exception.GetType().Name + ": " + exception.Message, LogType.Exception, exception.StackTrace ?? ""); }
		public static void LogException(Exception exception, Object context) { LogException(exception); }

		static void Write(object message, LogType type, string stackTrace)
		{
			string text = message == null ? "Null" : message.ToString();
			string prefix = type == LogType.Warning ? "[warn] " : type == LogType.Log ? "" : "[error] ";
			Console.WriteLine(prefix + text + (type == LogType.Exception ? Environment.NewLine + stackTrace : ""));
			Application.LogCallback cb = Application.logCallback;
			if (cb == null || inCallback) return;
			inCallback = true;
			try { cb(text, stackTrace ?? Environment.StackTrace, type); }
			catch (Exception e) { Console.WriteLine("[error] log callback: " + e); }
			finally { inCallback = false; }
		}
	}
}
