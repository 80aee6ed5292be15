// Stand-in for UnityEngine.Random: one seedable generator, written from src/'s calls.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random rng = new System.Random();
		static int currentSeed;

		public static int seed
		{
			get { return currentSeed; }
			set { InitState(value); }
		}

		public static void InitState(int s)
		{
			currentSeed = s;
			rng = new System.Random(s);
		}

		public static float value { get { return (float)rng.NextDouble(); } }

		public static int Range(int min, int max) { return max > min ? rng.Next(min, max) : min; }

		/// <summary>
		/// Unlike Unity, whose float Range can return max, this never does because value stays
		/// below 1.
		/// </summary>
		public static float Range(float min, float max) { return min + (max - min) * value; }

		public static Vector3 insideUnitSphere
		{
			get
			{
				Vector3 v;
				do v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); while (v.sqrMagnitude > 1f);
				return v;
			}
		}

		public static Vector2 insideUnitCircle
		{
			get
			{
				Vector2 v;
				do v = new Vector2(Range(-1f, 1f), Range(-1f, 1f)); while (v.x * v.x + v.y * v.y > 1f);
				return v;
			}
		}
	}
}
