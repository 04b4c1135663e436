// Stand-in for the Unity engine: 2D and 3D vectors with public x, y, z fields.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Vector2 : IEquatable<Vector2>
	{
		public float x, y;

		public Vector2 (float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero => new Vector2(0, 0);
		public static Vector2 one => new Vector2(1, 1);
		public static Vector2 up => new Vector2(0, 1);
		public static Vector2 down => new Vector2(0, -1);
		public static Vector2 left => new Vector2(-1, 0);
		public static Vector2 right => new Vector2(1, 0);

		public float sqrMagnitude => x * x + y * y;
		public float magnitude => MathF.Sqrt(sqrMagnitude);

		public static float Distance (Vector2 a, Vector2 b) => (a - b).magnitude;

		public static Vector2 operator + (Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
		public static Vector2 operator - (Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
		public static Vector2 operator - (Vector2 a) => new Vector2(-a.x, -a.y);
		public static Vector2 operator * (Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
		public static Vector2 operator * (float d, Vector2 a) => new Vector2(a.x * d, a.y * d);
		public static Vector2 operator / (Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
		/// <summary>Equal when they are less than 1e-5 apart.</summary>
		public static bool operator == (Vector2 a, Vector2 b) => (a - b).sqrMagnitude < 1e-10f;
		public static bool operator != (Vector2 a, Vector2 b) => !(a == b);

		public static implicit operator Vector2 (Vector3 v) => new Vector2(v.x, v.y);
		public static implicit operator Vector3 (Vector2 v) => new Vector3(v.x, v.y, 0);

		public bool Equals (Vector2 other) => x.Equals(other.x) && y.Equals(other.y);
		public override bool Equals (object other) => other is Vector2 v && Equals(v);
		/// <summary>
		/// HashCode.Combine is seeded per process, so the same vector hashes differently from run
		/// to run, unlike Unity, whose hash is a fixed function of the components; Vector3 below
		/// does the same.
		/// </summary>
		public override int GetHashCode () => HashCode.Combine(x, y);
		public override string ToString () => "(" + F2(x) + ", " + F2(y) + ")";

		/// <summary>f with two decimals in the invariant culture; a value that rounds to zero prints as 0.00.</summary>
		internal static string F2 (float f)
		{
			string s = f.ToString("F2", CultureInfo.InvariantCulture);
			return s == "-0.00" ? "0.00" : s;
		}
	}

	public struct Vector3 : IEquatable<Vector3>
	{
		public float x, y, z;

		public Vector3 (float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 one => new Vector3(1, 1, 1);
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 down => new Vector3(0, -1, 0);
		public static Vector3 left => new Vector3(-1, 0, 0);
		public static Vector3 right => new Vector3(1, 0, 0);
		public static Vector3 forward => new Vector3(0, 0, 1);
		public static Vector3 back => new Vector3(0, 0, -1);

		public float sqrMagnitude => x * x + y * y + z * z;
		public float magnitude => MathF.Sqrt(sqrMagnitude);
		/// <summary>This vector with length 1, or zero when it is too short to tell a direction.</summary>
		public Vector3 normalized {
			get {
				float m = magnitude;
				return m > 1e-5f ? this / m : zero;
			}
		}

		public static Vector3 Scale (Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		public static float Dot (Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
		public static Vector3 Cross (Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		public static Vector3 Min (Vector3 a, Vector3 b) => new Vector3(MathF.Min(a.x, b.x), MathF.Min(a.y, b.y), MathF.Min(a.z, b.z));
		public static Vector3 Max (Vector3 a, Vector3 b) => new Vector3(MathF.Max(a.x, b.x), MathF.Max(a.y, b.y), MathF.Max(a.z, b.z));

		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator - (Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
		public static Vector3 operator * (Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator * (float d, Vector3 a) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator / (Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
		/// <summary>Equal when they are less than 1e-5 apart.</summary>
		public static bool operator == (Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 1e-10f;
		public static bool operator != (Vector3 a, Vector3 b) => !(a == b);

		public bool Equals (Vector3 other) => x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z);
		public override bool Equals (object other) => other is Vector3 v && Equals(v);
		public override int GetHashCode () => HashCode.Combine(x, y, z);
		public override string ToString () => "(" + Vector2.F2(x) + ", " + Vector2.F2(y) + ", " + Vector2.F2(z) + ")";
	}
}
