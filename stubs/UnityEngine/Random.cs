// Stand-in for UnityEngine.Random (part of the plain stand-in of the Unity engine): Unity's random
// helpers over one System.Random, which setting Random.seed starts again.
using System;

namespace UnityEngine
{
	public sealed class Random
	{
		static int s_Seed = Environment.TickCount;
		static System.Random s_Generator = new System.Random(s_Seed);

		public static int seed
		{
			get { return s_Seed; }
			set { s_Seed = value; s_Generator = new System.Random(value); }
		}

		// 0 to 1, both inclusive.
		public static float value { get { return (float)(s_Generator.Next() / (double)(int.MaxValue - 1)); } }

		// Both ends inclusive.
		public static float Range(float min, float max) { return min + (max - min) * value; }

		// min inclusive, max exclusive; min when they are equal; (max, min] when max < min, as in Unity.
		public static int Range(int min, int max)
		{
			if (min < max) return (int)(min + s_Generator.NextInt64((long)max - min));
			if (min > max) return (int)(min - s_Generator.NextInt64((long)min - max));
			return min;
		}

		public static Vector2 insideUnitCircle
		{
			get
			{
				while (true)
				{
					Vector2 v = new Vector2(Range(-1f, 1f), Range(-1f, 1f));
					if (v.sqrMagnitude <= 1f) return v;
				}
			}
		}
	}
}
