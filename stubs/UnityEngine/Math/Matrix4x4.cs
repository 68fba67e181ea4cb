// Part of the stand-in for the Unity engine: Matrix4x4, a 4x4 float matrix stored column by column
// (mRowColumn fields), used for world transforms and raycasts.
using System;
using System.Globalization;

namespace UnityEngine {
	/// <summary>
	/// Unity's Matrix4x4 also has GetColumn, GetRow, SetColumn, SetRow, transpose, determinant,
	/// Perspective, Ortho, LookAt and a product with Vector4; this stub has none of them.
	/// </summary>
	public struct Matrix4x4 {
		public float m00, m10, m20, m30;
		public float m01, m11, m21, m31;
		public float m02, m12, m22, m32;
		public float m03, m13, m23, m33;

		public static Matrix4x4 zero { get { return new Matrix4x4(); } }

		public static Matrix4x4 identity {
			get {
				Matrix4x4 m = new Matrix4x4();
				m.m00 = 1f;
				m.m11 = 1f;
				m.m22 = 1f;
				m.m33 = 1f;
				return m;
			}
		}

		// Index = row + column * 4, as in Unity.
		public float this[int index] {
			get {
				switch (index) {
					case 0: return m00; case 1: return m10; case 2: return m20; case 3: return m30;
					case 4: return m01; case 5: return m11; case 6: return m21; case 7: return m31;
					case 8: return m02; case 9: return m12; case 10: return m22; case 11: return m32;
					case 12: return m03; case 13: return m13; case 14: return m23; case 15: return m33;
					default: throw new IndexOutOfRangeException("Invalid matrix index!");
				}
			}
			set {
				switch (index) {
					case 0: m00 = value; break; case 1: m10 = value; break; case 2: m20 = value; break; case 3: m30 = value; break;
					case 4: m01 = value; break; case 5: m11 = value; break; case 6: m21 = value; break; case 7: m31 = value; break;
					case 8: m02 = value; break; case 9: m12 = value; break; case 10: m22 = value; break; case 11: m32 = value; break;
					case 12: m03 = value; break; case 13: m13 = value; break; case 14: m23 = value; break; case 15: m33 = value; break;
					default: throw new IndexOutOfRangeException("Invalid matrix index!");
				}
			}
		}

		public float this[int row, int column] {
			get { return this[row + column * 4]; }
			set { this[row + column * 4] = value; }
		}

		// Translation * Rotation * Scale. The rotation is normalised here; a zero quaternion counts as
		// no rotation.
		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s) {
			double n = (double)q.x * q.x + (double)q.y * q.y + (double)q.z * q.z + (double)q.w * q.w;
			double k = n > 1e-12 ? 2.0 / n : 0.0;
			double x = q.x, y = q.y, z = q.z, w = q.w;
			if (n <= 1e-12) w = 1.0;
			Matrix4x4 m = new Matrix4x4();
			m.m00 = (float)((1.0 - k * (y * y + z * z)) * s.x);
			m.m10 = (float)(k * (x * y + w * z) * s.x);
			m.m20 = (float)(k * (x * z - w * y) * s.x);
			m.m01 = (float)(k * (x * y - w * z) * s.y);
			m.m11 = (float)((1.0 - k * (x * x + z * z)) * s.y);
			m.m21 = (float)(k * (y * z + w * x) * s.y);
			m.m02 = (float)(k * (x * z + w * y) * s.z);
			m.m12 = (float)(k * (y * z - w * x) * s.z);
			m.m22 = (float)((1.0 - k * (x * x + y * y)) * s.z);
			m.m03 = pos.x;
			m.m13 = pos.y;
			m.m23 = pos.z;
			m.m33 = 1f;
			return m;
		}

		// The zero matrix when this one cannot be inverted, as in Unity.
		public Matrix4x4 inverse {
			get {
				// Gauss-Jordan elimination with partial pivoting, in double.
				double[,] a = new double[4, 8];
				for (int r = 0; r < 4; r++) {
					for (int c = 0; c < 4; c++) a[r, c] = this[r, c];
					a[r, 4 + r] = 1.0;
				}
				for (int c = 0; c < 4; c++) {
					int p = c;
					for (int r = c + 1; r < 4; r++) if (Math.Abs(a[r, c]) > Math.Abs(a[p, c])) p = r;
					if (Math.Abs(a[p, c]) < 1e-30) return zero;
					if (p != c) {
						for (int j = 0; j < 8; j++) {
							double t = a[c, j];
							a[c, j] = a[p, j];
							a[p, j] = t;
						}
					}
					double d = a[c, c];
					for (int j = 0; j < 8; j++) a[c, j] /= d;
					for (int r = 0; r < 4; r++) {
						if (r == c || a[r, c] == 0.0) continue;
						double f = a[r, c];
						for (int j = 0; j < 8; j++) a[r, j] -= f * a[c, j];
					}
				}
				Matrix4x4 m = new Matrix4x4();
				for (int r = 0; r < 4; r++) {
					for (int c = 0; c < 4; c++) m[r, c] = (float)a[r, 4 + c];
				}
				return m;
			}
		}

		/// <summary>
		/// Unity defines == and != for Matrix4x4; this stub defines neither operator, so comparing
		/// two matrices with == does not compile here.
		/// </summary>
		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b) {
			Matrix4x4 m = new Matrix4x4();
			for (int r = 0; r < 4; r++) {
				for (int c = 0; c < 4; c++) {
					m[r, c] = a[r, 0] * b[0, c] + a[r, 1] * b[1, c] + a[r, 2] * b[2, c] + a[r, 3] * b[3, c];
				}
			}
			return m;
		}

		// Full projective transform, dividing by w.
		public Vector3 MultiplyPoint(Vector3 p) {
			float x = m00 * p.x + m01 * p.y + m02 * p.z + m03;
			float y = m10 * p.x + m11 * p.y + m12 * p.z + m13;
			float z = m20 * p.x + m21 * p.y + m22 * p.z + m23;
			float w = m30 * p.x + m31 * p.y + m32 * p.z + m33;
			w = 1f / w;
			return new Vector3(x * w, y * w, z * w);
		}

		// Affine transform: the bottom row is ignored.
		public Vector3 MultiplyPoint3x4(Vector3 p) {
			return new Vector3(
				m00 * p.x + m01 * p.y + m02 * p.z + m03,
				m10 * p.x + m11 * p.y + m12 * p.z + m13,
				m20 * p.x + m21 * p.y + m22 * p.z + m23);
		}

		// Direction transform: no translation.
		public Vector3 MultiplyVector(Vector3 v) {
			return new Vector3(
				m00 * v.x + m01 * v.y + m02 * v.z,
				m10 * v.x + m11 * v.y + m12 * v.z,
				m20 * v.x + m21 * v.y + m22 * v.z);
		}

		public override string ToString() {
			return string.Format(CultureInfo.InvariantCulture,
				"{0:F5}\t{1:F5}\t{2:F5}\t{3:F5}\n{4:F5}\t{5:F5}\t{6:F5}\t{7:F5}\n{8:F5}\t{9:F5}\t{10:F5}\t{11:F5}\n{12:F5}\t{13:F5}\t{14:F5}\t{15:F5}\n",
				m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23, m30, m31, m32, m33);
		}
	}
}
