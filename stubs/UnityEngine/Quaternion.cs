// Stand-in for the Unity engine: rotations as unit quaternions (x, y, z, w), angles in degrees.
using System;

namespace UnityEngine
{
	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion (float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity => new Quaternion(0, 0, 0, 1);

		/// <summary>Rotation about axis by angle degrees; the identity for a zero axis.</summary>
		public static Quaternion AngleAxis (float angle, Vector3 axis)
		{
			float m = axis.magnitude;
			if (m < 1e-6f)
				return identity;
			float half = angle * Mathf.Deg2Rad / 2;
			Vector3 v = axis * (MathF.Sin(half) / m);
			return new Quaternion(v.x, v.y, v.z, MathF.Cos(half));
		}

		/// <summary>Turns z degrees about Z, then x about X, then y about Y (all world axes).</summary>
		public static Quaternion Euler (float x, float y, float z)
		{
			return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
		}

		public static Quaternion Euler (Vector3 euler) => Euler(euler.x, euler.y, euler.z);

		/// <summary>The Euler angles (each 0..360) that give this rotation back through Euler.</summary>
		public Vector3 eulerAngles {
			get {
				// Rows 0 to 2 of the rotation matrix hold Ry*Rx*Rz, so m12 = -sin(ax),
				// m02/m22 give ay and m10/m11 give az while cos(ax) is not zero.
				float m12 = 2 * (y * z - w * x);
				float ax = MathF.Asin(Mathf.Clamp(-m12, -1, 1));
				float ay, az;
				if (MathF.Abs(m12) < 0.99999f) {
					ay = MathF.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y));
					az = MathF.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z));
				} else {
					// Gimbal lock: the Z turn folds into the Y turn.
					ay = MathF.Atan2(-2 * (x * z - w * y), 1 - 2 * (y * y + z * z));
					az = 0;
				}
				return new Vector3(Wrap(ax * Mathf.Rad2Deg), Wrap(ay * Mathf.Rad2Deg), Wrap(az * Mathf.Rad2Deg));
			}
		}

		static float Wrap (float deg)
		{
			deg %= 360f;
			if (deg < 0)
				deg += 360f;
			return deg >= 360f ? 0 : deg;
		}

		public static Quaternion LookRotation (Vector3 forward) => LookRotation(forward, Vector3.up);

		/// <summary>
		/// Rotation whose Z axis points along forward and whose Y axis lies in the plane of forward and
		/// up. When up is parallel to forward, the shortest turn from Z to forward is used.
		/// </summary>
		public static Quaternion LookRotation (Vector3 forward, Vector3 up)
		{
			Vector3 f = forward.normalized;
			if (f.sqrMagnitude == 0)
				return identity;
			Vector3 r = Vector3.Cross(up, f);
			if (r.sqrMagnitude < 1e-12f) {
				Vector3 axis = Vector3.Cross(Vector3.forward, f);
				if (axis.sqrMagnitude < 1e-12f)
					return f.z > 0 ? identity : new Quaternion(0, 1, 0, 0);
				return AngleAxis(MathF.Acos(Mathf.Clamp(f.z, -1, 1)) * Mathf.Rad2Deg, axis);
			}
			r = r.normalized;
			Vector3 u = Vector3.Cross(f, r);
			// Columns of the rotation matrix are r, u, f; m[row, col] below.
			float m00 = r.x, m01 = u.x, m02 = f.x;
			float m10 = r.y, m11 = u.y, m12 = f.y;
			float m20 = r.z, m21 = u.z, m22 = f.z;
			float trace = m00 + m11 + m22;
			Quaternion q;
			if (trace > 0) {
				float s = MathF.Sqrt(trace + 1) * 2;
				q = new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, s / 4);
			} else if (m00 > m11 && m00 > m22) {
				float s = MathF.Sqrt(1 + m00 - m11 - m22) * 2;
				q = new Quaternion(s / 4, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
			} else if (m11 > m22) {
				float s = MathF.Sqrt(1 + m11 - m00 - m22) * 2;
				q = new Quaternion((m01 + m10) / s, s / 4, (m12 + m21) / s, (m02 - m20) / s);
			} else {
				float s = MathF.Sqrt(1 + m22 - m00 - m11) * 2;
				q = new Quaternion((m02 + m20) / s, (m12 + m21) / s, s / 4, (m10 - m01) / s);
			}
			return Normalize(q);
		}

		public static float Dot (Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;

		/// <summary>The angle in degrees of the turn that takes a to b.</summary>
		public static float Angle (Quaternion a, Quaternion b)
		{
			float d = MathF.Min(MathF.Abs(Dot(a, b)), 1);
			return d > 1 - 1e-6f ? 0 : 2 * MathF.Acos(d) * Mathf.Rad2Deg;
		}

		/// <summary>Blends a to b by t (clamped to 0..1) along the shorter way, normalised.</summary>
		public static Quaternion Lerp (Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp01(t);
			float sb = Dot(a, b) < 0 ? -t : t;
			float sa = 1 - t;
			return Normalize(new Quaternion(a.x * sa + b.x * sb, a.y * sa + b.y * sb, a.z * sa + b.z * sb, a.w * sa + b.w * sb));
		}

		public static Quaternion Inverse (Quaternion q)
		{
			float n = Dot(q, q);
			return n > 0 ? new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n) : identity;
		}

		static Quaternion Normalize (Quaternion q)
		{
			float m = MathF.Sqrt(Dot(q, q));
			return m < 1e-12f ? identity : new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
		}

		/// <summary>The rotation b followed by a.</summary>
		public static Quaternion operator * (Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator * (Quaternion q, Vector3 v)
		{
			Vector3 u = new Vector3(q.x, q.y, q.z);
			Vector3 t = Vector3.Cross(u, v) * 2;
			return v + t * q.w + Vector3.Cross(u, t);
		}
	}
}
