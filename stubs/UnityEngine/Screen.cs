// Stand-in for Unity's Screen: a fixed window size the host may change.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; private set; } = 1024;
		public static int height { get; private set; } = 768;
		public static float dpi { get; set; } = 96f;
		public static bool fullScreen { get; set; }
		public static int sleepTimeout { get; set; }

		public static void SetResolution(int w, int h, bool full)
		{
			width = w;
			height = h;
			fullScreen = full;
		}

		internal static void Reset()
		{
			SetResolution(1024, 768, false);
			dpi = 96f;
			sleepTimeout = 0;
		}
	}
}
