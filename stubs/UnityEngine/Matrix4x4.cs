// Stand-in for the Unity engine: the Matrix4x4 transform matrix (column vectors, v' = M * v).
using System;

namespace UnityEngine
{
    public struct Matrix4x4
    {
        public float m00, m10, m20, m30, m01, m11, m21, m31, m02, m12, m22, m32, m03, m13, m23, m33;

        // Column-major index, as Unity: index = row + column * 4.
        public float this[int row, int column]
        {
            get => this[row + column * 4];
            set => this[row + column * 4] = value;
        }

        public float this[int index]
        {
            get => index switch
            {
                0 => m00, 1 => m10, 2 => m20, 3 => m30, 4 => m01, 5 => m11, 6 => m21, 7 => m31,
                8 => m02, 9 => m12, 10 => m22, 11 => m32, 12 => m03, 13 => m13, 14 => m23, 15 => m33,
                _ => throw new IndexOutOfRangeException("Invalid matrix index!")
            };
            set
            {
                switch (index)
                {
                    case 0: m00 = value; break; case 1: m10 = value; break; case 2: m20 = value; break; case 3: m30 = value; break;
                    case 4: m01 = value; break; case 5: m11 = value; break; case 6: m21 = value; break; case 7: m31 = value; break;
                    case 8: m02 = value; break; case 9: m12 = value; break; case 10: m22 = value; break; case 11: m32 = value; break;
                    case 12: m03 = value; break; case 13: m13 = value; break; case 14: m23 = value; break; case 15: m33 = value; break;
                    default: throw new IndexOutOfRangeException("Invalid matrix index!");
                }
            }
        }

        public static Matrix4x4 zero => new Matrix4x4();

        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            Vector3 cx = q * new Vector3(s.x, 0f, 0f), cy = q * new Vector3(0f, s.y, 0f), cz = q * new Vector3(0f, 0f, s.z);
            return new Matrix4x4
            {
                m00 = cx.x, m10 = cx.y, m20 = cx.z,
                m01 = cy.x, m11 = cy.y, m21 = cy.z,
                m02 = cz.x, m12 = cz.y, m22 = cz.z,
                m03 = pos.x, m13 = pos.y, m23 = pos.z, m33 = 1f
            };
        }

        public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
        {
            Matrix4x4 r = new Matrix4x4();
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                    r[i, j] = a[i, 0] * b[0, j] + a[i, 1] * b[1, j] + a[i, 2] * b[2, j] + a[i, 3] * b[3, j];
            return r;
        }

        public Vector3 MultiplyPoint(Vector3 p)
        {
            Vector3 r = MultiplyPoint3x4(p);
            float w = m30 * p.x + m31 * p.y + m32 * p.z + m33;
            // When w is 0 the point comes back undivided, whereas Unity always divides by w and so
            // gives infinite or NaN coordinates in that case.
            return w != 0f && w != 1f ? r / w : r;
        }

        public Vector3 MultiplyPoint3x4(Vector3 p) => new Vector3(
            m00 * p.x + m01 * p.y + m02 * p.z + m03,
            m10 * p.x + m11 * p.y + m12 * p.z + m13,
            m20 * p.x + m21 * p.y + m22 * p.z + m23);

        public Vector3 MultiplyVector(Vector3 v) => new Vector3(
            m00 * v.x + m01 * v.y + m02 * v.z,
            m10 * v.x + m11 * v.y + m12 * v.z,
            m20 * v.x + m21 * v.y + m22 * v.z);

        // Full 4x4 inverse by cofactors (in double); a singular matrix gives Matrix4x4.zero.
        public Matrix4x4 inverse
        {
            get
            {
                double[] a = new double[16], inv = new double[16];
                for (int i = 0; i < 16; i++) a[i] = this[i];
                for (int r = 0; r < 4; r++)
                    for (int c = 0; c < 4; c++)
                    {
                        double minor = Minor3(a, r, c);
                        inv[c + r * 4] = ((r + c) % 2 == 0 ? 1 : -1) * minor;
                    }
                double det = 0;
                for (int c = 0; c < 4; c++) det += a[0 + c * 4] * inv[c + 0 * 4];
                if (det == 0) return zero;
                Matrix4x4 m = new Matrix4x4();
                for (int i = 0; i < 16; i++) m[i] = (float)(inv[i] / det);
                return m;
            }
        }

        // Determinant of the 3x3 matrix left after removing row `row` and column `col`.
        static double Minor3(double[] a, int row, int col)
        {
            int[] rs = new int[3], cs = new int[3];
            for (int i = 0, n = 0; i < 4; i++) if (i != row) rs[n++] = i;
            for (int i = 0, n = 0; i < 4; i++) if (i != col) cs[n++] = i;
            double E(int r, int c) => a[rs[r] + cs[c] * 4];
            return E(0, 0) * (E(1, 1) * E(2, 2) - E(1, 2) * E(2, 1))
                 - E(0, 1) * (E(1, 0) * E(2, 2) - E(1, 2) * E(2, 0))
                 + E(0, 2) * (E(1, 0) * E(2, 1) - E(1, 1) * E(2, 0));
        }
    }
}
