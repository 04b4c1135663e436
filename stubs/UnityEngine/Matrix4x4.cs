// Stand-in for the Unity engine: 4x4 float matrices acting on column vectors (m[row, col]).
using System;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public struct Matrix4x4
	{
		[InlineArray(16)]
		struct Cells
		{
			float e;
		}

		Cells m;

		public float this[int row, int col] {
			get { return m[row + col * 4]; }
			set { m[row + col * 4] = value; }
		}

		public static Matrix4x4 zero => new Matrix4x4();

		public static Matrix4x4 identity {
			get {
				Matrix4x4 r = new Matrix4x4();
				r[0, 0] = r[1, 1] = r[2, 2] = r[3, 3] = 1;
				return r;
			}
		}

		/// <summary>The inverse (Gauss-Jordan with partial pivoting); zero when the matrix is singular.</summary>
		public Matrix4x4 inverse {
			get {
				Matrix4x4 a = this, r = identity;
				for (int c = 0; c < 4; c++) {
					int p = c;
					for (int i = c + 1; i < 4; i++)
						if (MathF.Abs(a[i, c]) > MathF.Abs(a[p, c]))
							p = i;
					if (MathF.Abs(a[p, c]) < 1e-12f)
						return zero;
					for (int j = 0; j < 4; j++) {
						(a[c, j], a[p, j]) = (a[p, j], a[c, j]);
						(r[c, j], r[p, j]) = (r[p, j], r[c, j]);
					}
					float d = a[c, c];
					for (int j = 0; j < 4; j++) {
						a[c, j] /= d;
						r[c, j] /= d;
					}
					for (int i = 0; i < 4; i++) {
						float f = a[i, c];
						if (i == c || f == 0)
							continue;
						for (int j = 0; j < 4; j++) {
							a[i, j] -= f * a[c, j];
							r[i, j] -= f * r[c, j];
						}
					}
				}
				return r;
			}
		}

		/// <summary>Scales by s, then rotates by q, then moves by t.</summary>
		public static Matrix4x4 TRS (Vector3 t, Quaternion q, Vector3 s)
		{
			Matrix4x4 r = identity;
			Vector3[] cols = { q * new Vector3(s.x, 0, 0), q * new Vector3(0, s.y, 0), q * new Vector3(0, 0, s.z), t };
			for (int c = 0; c < 4; c++) {
				r[0, c] = cols[c].x;
				r[1, c] = cols[c].y;
				r[2, c] = cols[c].z;
			}
			return r;
		}

		/// <summary>Maps the box left..right, bottom..top, -near..-far (view space looks down -Z) to -1..1.</summary>
		public static Matrix4x4 Ortho (float left, float right, float bottom, float top, float zNear, float zFar)
		{
			Matrix4x4 r = identity;
			r[0, 0] = 2 / (right - left);
			r[1, 1] = 2 / (top - bottom);
			r[2, 2] = -2 / (zFar - zNear);
			r[0, 3] = -(right + left) / (right - left);
			r[1, 3] = -(top + bottom) / (top - bottom);
			r[2, 3] = -(zFar + zNear) / (zFar - zNear);
			return r;
		}

		/// <summary>Perspective projection with a vertical field of view of fov degrees, as in OpenGL.</summary>
		public static Matrix4x4 Perspective (float fov, float aspect, float zNear, float zFar)
		{
			float f = 1 / MathF.Tan(fov * Mathf.Deg2Rad / 2);
			Matrix4x4 r = new Matrix4x4();
			r[0, 0] = f / aspect;
			r[1, 1] = f;
			r[2, 2] = -(zFar + zNear) / (zFar - zNear);
			r[2, 3] = -2 * zFar * zNear / (zFar - zNear);
			r[3, 2] = -1;
			return r;
		}

		public static Matrix4x4 operator * (Matrix4x4 a, Matrix4x4 b)
		{
			Matrix4x4 r = new Matrix4x4();
			for (int i = 0; i < 4; i++)
				for (int j = 0; j < 4; j++)
					r[i, j] = a[i, 0] * b[0, j] + a[i, 1] * b[1, j] + a[i, 2] * b[2, j] + a[i, 3] * b[3, j];
			return r;
		}

		/// <summary>Transforms p as a point, dividing by the resulting w.</summary>
		public Vector3 MultiplyPoint (Vector3 p)
		{
			Vector3 v = MultiplyPoint3x4(p);
			float w = this[3, 0] * p.x + this[3, 1] * p.y + this[3, 2] * p.z + this[3, 3];
			return w != 0 ? v / w : v;
		}

		/// <summary>Transforms p as a point by the top three rows only (no projection).</summary>
		public Vector3 MultiplyPoint3x4 (Vector3 p) => MultiplyVector(p) + new Vector3(this[0, 3], this[1, 3], this[2, 3]);

		/// <summary>Transforms v as a direction: no translation.</summary>
		public Vector3 MultiplyVector (Vector3 v)
		{
			return new Vector3(
				this[0, 0] * v.x + this[0, 1] * v.y + this[0, 2] * v.z,
				this[1, 0] * v.x + this[1, 1] * v.y + this[1, 2] * v.z,
				this[2, 0] * v.x + this[2, 1] * v.y + this[2, 2] * v.z);
		}
	}
}
