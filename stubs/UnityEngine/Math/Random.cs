// Stand-in for the Unity engine (UnityEngine.dll): Random, drawn from one System.Random.
namespace UnityEngine
{
	public static class Random
	{
		private static System.Random s_random = new System.Random();

		public static float value
		{
			get { return s_random.Next(0x1000001) / (float)0x1000000; }
		}

		public static float Range(float a_min, float a_max)
		{
			return a_min + (a_max - a_min) * value;
		}

		public static int Range(int a_min, int a_max)
		{
			return a_max > a_min ? s_random.Next(a_min, a_max) : a_min;
		}
	}
}
