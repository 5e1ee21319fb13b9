// Stand-in for the Unity engine's Random: a seedable generator; Range(int, int) excludes the maximum.
namespace UnityEngine
{
	public sealed class Random
	{
		static readonly object s_Lock = new object();
		static int s_Seed;
		static System.Random s_Rng = new System.Random(0);

		public static int seed
		{
			get { lock (s_Lock) return s_Seed; }
			set { lock (s_Lock) { s_Seed = value; s_Rng = new System.Random(value); } }
		}

		static double Next() { lock (s_Lock) return s_Rng.NextDouble(); }

		public static float value { get { return (float)Next(); } }
		public static float Range(float a_Min, float a_Max) { return a_Min + (a_Max - a_Min) * (float)Next(); }

		public static int Range(int a_Min, int a_Max)
		{
			if (a_Max <= a_Min)
				return a_Min;
			lock (s_Lock)
				return (int)(a_Min + s_Rng.NextInt64((long)a_Max - a_Min));
		}

		public static Vector3 onUnitSphere
		{
			get
			{
				float z = Range(-1f, 1f), a = value * Mathf.PI * 2f, r = Mathf.Sqrt(1f - z * z);
				return new Vector3(r * Mathf.Cos(a), r * Mathf.Sin(a), z);
			}
		}
	}
}
