// Stand-in for the Unity engine: the float helpers the scripts call.
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = MathF.PI;
		public const float Deg2Rad = MathF.PI / 180f;
		public const float Rad2Deg = 180f / MathF.PI;
		public static readonly float Epsilon = float.Epsilon;

		public static float Min (float a, float b) => a < b ? a : b;
		public static int Min (int a, int b) => a < b ? a : b;
		public static float Max (float a, float b) => a > b ? a : b;
		public static int Max (int a, int b) => a > b ? a : b;
		public static float Abs (float f) => MathF.Abs(f);
		public static float Clamp (float value, float min, float max) => value < min ? min : value > max ? max : value;
		public static float Clamp01 (float value) => Clamp(value, 0f, 1f);
		public static float Sqrt (float f) => MathF.Sqrt(f);
		public static float Sin (float f) => MathF.Sin(f);
		public static float Cos (float f) => MathF.Cos(f);
		public static float Atan2 (float y, float x) => MathF.Atan2(y, x);
		public static float Lerp (float a, float b, float t) => a + (b - a) * Clamp01(t);
		public static float Round (float f) => MathF.Round(f, MidpointRounding.ToEven);
		public static float Floor (float f) => MathF.Floor(f);
		public static int RoundToInt (float f) => (int)Round(f);
		public static int FloorToInt (float f) => (int)MathF.Floor(f);

		/// <summary>True when a and b differ by less than a millionth of the larger, or by a few Epsilons.</summary>
		public static bool Approximately (float a, float b)
		{
			return Abs(b - a) < Max(1e-6f * Max(Abs(a), Abs(b)), Epsilon * 8);
		}
	}
}
