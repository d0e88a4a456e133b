// Stand-in for Unity's Matrix4x4 (UnityEngine): 4x4 transform matrix (mRowColumn fields).
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Matrix4x4
	{
		public float m00, m10, m20, m30;
		public float m01, m11, m21, m31;
		public float m02, m12, m22, m32;
		public float m03, m13, m23, m33;

		// Column-major, as Unity's single index.
		float[] ToArray()
		{
			return new[] { m00, m10, m20, m30, m01, m11, m21, m31, m02, m12, m22, m32, m03, m13, m23, m33 };
		}

		static Matrix4x4 FromArray(float[] a)
		{
			return new Matrix4x4
			{
				m00 = a[0], m10 = a[1], m20 = a[2], m30 = a[3],
				m01 = a[4], m11 = a[5], m21 = a[6], m31 = a[7],
				m02 = a[8], m12 = a[9], m22 = a[10], m32 = a[11],
				m03 = a[12], m13 = a[13], m23 = a[14], m33 = a[15]
			};
		}

		public float this[int row, int column]
		{
			get { return this[row + column * 4]; }
			set { this[row + column * 4] = value; }
		}

		public float this[int index]
		{
			get
			{
				if (index < 0 || index > 15)
					throw new IndexOutOfRangeException("Invalid matrix index!");
				return ToArray()[index];
			}
			set
			{
				if (index < 0 || index > 15)
					throw new IndexOutOfRangeException("Invalid matrix index!");
				float[] a = ToArray();
				a[index] = value;
				this = FromArray(a);
			}
		}

		public static Matrix4x4 zero { get { return new Matrix4x4(); } }
		public static Matrix4x4 identity { get { return new Matrix4x4 { m00 = 1f, m11 = 1f, m22 = 1f, m33 = 1f }; } }

		public Vector4 GetColumn(int i) { return new Vector4(this[0, i], this[1, i], this[2, i], this[3, i]); }

		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			float x = q.x, y = q.y, z = q.z, w = q.w;
			return new Matrix4x4
			{
				m00 = (1f - 2f * (y * y + z * z)) * s.x, m01 = 2f * (x * y - w * z) * s.y, m02 = 2f * (x * z + w * y) * s.z, m03 = pos.x,
				m10 = 2f * (x * y + w * z) * s.x, m11 = (1f - 2f * (x * x + z * z)) * s.y, m12 = 2f * (y * z - w * x) * s.z, m13 = pos.y,
				m20 = 2f * (x * z - w * y) * s.x, m21 = 2f * (y * z + w * x) * s.y, m22 = (1f - 2f * (x * x + y * y)) * s.z, m23 = pos.z,
				m33 = 1f
			};
		}

		public static Matrix4x4 operator *(Matrix4x4 lhs, Matrix4x4 rhs)
		{
			float[] a = lhs.ToArray(), b = rhs.ToArray(), r = new float[16];
			for (int row = 0; row < 4; row++)
				for (int col = 0; col < 4; col++)
				{
					float sum = 0f;
					for (int k = 0; k < 4; k++)
						sum += a[row + k * 4] * b[k + col * 4];
					r[row + col * 4] = sum;
				}
			return FromArray(r);
		}

		public static Vector4 operator *(Matrix4x4 m, Vector4 v)
		{
			return new Vector4(
				m.m00 * v.x + m.m01 * v.y + m.m02 * v.z + m.m03 * v.w,
				m.m10 * v.x + m.m11 * v.y + m.m12 * v.z + m.m13 * v.w,
				m.m20 * v.x + m.m21 * v.y + m.m22 * v.z + m.m23 * v.w,
				m.m30 * v.x + m.m31 * v.y + m.m32 * v.z + m.m33 * v.w);
		}

		public Vector3 MultiplyPoint(Vector3 p)
		{
			Vector4 r = this * new Vector4(p.x, p.y, p.z, 1f);
			return new Vector3(r.x, r.y, r.z) / r.w;
		}

		public Vector3 MultiplyPoint3x4(Vector3 p)
		{
			return new Vector3(
				m00 * p.x + m01 * p.y + m02 * p.z + m03,
				m10 * p.x + m11 * p.y + m12 * p.z + m13,
				m20 * p.x + m21 * p.y + m22 * p.z + m23);
		}

		public Vector3 MultiplyVector(Vector3 v)
		{
			return new Vector3(
				m00 * v.x + m01 * v.y + m02 * v.z,
				m10 * v.x + m11 * v.y + m12 * v.z,
				m20 * v.x + m21 * v.y + m22 * v.z);
		}

		// Gauss-Jordan with partial pivoting; a singular matrix gives zero, as in Unity.
		public Matrix4x4 inverse
		{
			get
			{
				float[] src = ToArray();
				double[,] m = new double[4, 8];
				for (int r = 0; r < 4; r++)
				{
					for (int c = 0; c < 4; c++)
						m[r, c] = src[r + c * 4];
					m[r, 4 + r] = 1.0;
				}
				for (int c = 0; c < 4; c++)
				{
					int pivot = c;
					for (int r = c + 1; r < 4; r++)
						if (Math.Abs(m[r, c]) > Math.Abs(m[pivot, c]))
							pivot = r;
					if (Math.Abs(m[pivot, c]) < 1e-12)
						return zero;
					for (int k = 0; k < 8; k++)
					{
						double t = m[c, k]; m[c, k] = m[pivot, k]; m[pivot, k] = t;
					}
					double d = m[c, c];
					for (int k = 0; k < 8; k++)
						m[c, k] /= d;
					for (int r = 0; r < 4; r++)
					{
						if (r == c || m[r, c] == 0.0)
							continue;
						double f = m[r, c];
						for (int k = 0; k < 8; k++)
							m[r, k] -= f * m[c, k];
					}
				}
				float[] res = new float[16];
				for (int r = 0; r < 4; r++)
					for (int c = 0; c < 4; c++)
						res[r + c * 4] = (float)m[r, 4 + c];
				return FromArray(res);
			}
		}
	}
}
