// Stand-in for Unity's Time: game time advanced by the frame loop, real clock from a Stopwatch.
using System.Diagnostics;
using UnityEngine.Hosting;

namespace UnityEngine
{
	public static class Time
	{
		static readonly Stopwatch clock = Stopwatch.StartNew();
		internal static double now;
		static float dt = Engine.FrameDeltaTime;

		public static float time { get { return (float)now; } }
		public static float deltaTime { get { return dt; } }
		public static float timeScale { get; set; } = 1f;
		public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }
		public static int frameCount { get; private set; }

		/// <summary>
		/// deltaTime is a fixed frame step times timeScale, not the measured frame time that Unity
		/// reports.
		/// </summary>
		internal static void BeginFrame() { dt = Engine.FrameDeltaTime * timeScale; }

		internal static void EndFrame()
		{
			now += dt;
			frameCount++;
		}

		internal static void Reset()
		{
			now = 0;
			frameCount = 0;
			timeScale = 1f;
			dt = Engine.FrameDeltaTime;
		}
	}
}
