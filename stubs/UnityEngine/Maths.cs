// Stand-in for the engine's value types (Vector2/3/4, Quaternion, Matrix4x4, Mathf, Random, Rect,
// Bounds, Color): plain maths as the game's scripts use it. Not the engine's code.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2 (float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero { get { return new Vector2 (0, 0); } }
		public float magnitude { get { return (float)Math.Sqrt (x * x + y * y); } }
		public static Vector2 operator + (Vector2 a, Vector2 b) { return new Vector2 (a.x + b.x, a.y + b.y); }
		public static Vector2 operator - (Vector2 a, Vector2 b) { return new Vector2 (a.x - b.x, a.y - b.y); }
		public static Vector2 operator * (Vector2 a, float d) { return new Vector2 (a.x * d, a.y * d); }
		public static implicit operator Vector2 (Vector3 v) { return new Vector2 (v.x, v.y); }
		public static implicit operator Vector3 (Vector2 v) { return new Vector3 (v.x, v.y, 0); }
		public override string ToString () { return "(" + x + ", " + y + ")"; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3 (0, 0, 0); } }
		public static Vector3 one { get { return new Vector3 (1, 1, 1); } }
		public static Vector3 forward { get { return new Vector3 (0, 0, 1); } }
		public static Vector3 up { get { return new Vector3 (0, 1, 0); } }
		public static Vector3 down { get { return new Vector3 (0, -1, 0); } }
		public static Vector3 right { get { return new Vector3 (1, 0, 0); } }
		public float magnitude { get { return (float)Math.Sqrt (x * x + y * y + z * z); } }
		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
		/// <summary>
		/// Any index other than 0 or 1 reads or writes z here, whereas Unity throws an
		/// IndexOutOfRangeException for indices outside 0 to 2.
		/// </summary>
		public float this [int i] {
			get { return i == 0 ? x : i == 1 ? y : z; }
			set { if (i == 0) x = value; else if (i == 1) y = value; else z = value; }
		}
		public static float Distance (Vector3 a, Vector3 b) { return (a - b).magnitude; }
		public static float Dot (Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
		public static Vector3 Cross (Vector3 a, Vector3 b) { return new Vector3 (a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
		public static Vector3 Scale (Vector3 a, Vector3 b) { return new Vector3 (a.x * b.x, a.y * b.y, a.z * b.z); }
		public static Vector3 Min (Vector3 a, Vector3 b) { return new Vector3 (Math.Min (a.x, b.x), Math.Min (a.y, b.y), Math.Min (a.z, b.z)); }
		public static Vector3 Max (Vector3 a, Vector3 b) { return new Vector3 (Math.Max (a.x, b.x), Math.Max (a.y, b.y), Math.Max (a.z, b.z)); }
		public static Vector3 MoveTowards (Vector3 current, Vector3 target, float maxDelta)
		{
			Vector3 d = target - current;
			float m = d.magnitude;
			return m <= maxDelta || m == 0 ? target : current + d / m * maxDelta;
		}
		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator - (Vector3 a) { return new Vector3 (-a.x, -a.y, -a.z); }
		public static Vector3 operator * (Vector3 a, float d) { return new Vector3 (a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator * (float d, Vector3 a) { return a * d; }
		public static Vector3 operator / (Vector3 a, float d) { return new Vector3 (a.x / d, a.y / d, a.z / d); }
		public static bool operator == (Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 1e-10f; }
		public static bool operator != (Vector3 a, Vector3 b) { return !(a == b); }
		public override bool Equals (object o) { return o is Vector3 && this == (Vector3)o; }
		public override int GetHashCode () { return x.GetHashCode () ^ y.GetHashCode () << 2 ^ z.GetHashCode () >> 2; }
		public override string ToString () { return "(" + x + ", " + y + ", " + z + ")"; }
	}

	public struct Vector4
	{
		public float x, y, z, w;
		public Vector4 (float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static float Dot (Vector4 a, Vector4 b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }
		public static Vector4 operator * (Vector4 a, float d) { return new Vector4 (a.x * d, a.y * d, a.z * d, a.w * d); }
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion (float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity { get { return new Quaternion (0, 0, 0, 1); } }

		public static Quaternion AngleAxis (float angle, Vector3 axis)
		{
			Vector3 n = axis.normalized;
			double h = angle * Mathf.Deg2Rad / 2;
			float s = (float)Math.Sin (h);
			return new Quaternion (n.x * s, n.y * s, n.z * s, (float)Math.Cos (h));
		}

		// The engine's order: z, then x, then y.
		public static Quaternion Euler (float x, float y, float z)
		{
			return AngleAxis (y, Vector3.up) * AngleAxis (x, Vector3.right) * AngleAxis (z, Vector3.forward);
		}
		public static Quaternion Euler (Vector3 e) { return Euler (e.x, e.y, e.z); }

		public Vector3 eulerAngles {
			get {
				Vector3 f = this * Vector3.forward, u = this * Vector3.up, r = this * Vector3.right;
				float ex = (float)Math.Asin (Mathf.Clamp (-f.y, -1, 1));
				float ey, ez;
				if (Math.Abs (f.y) < 0.9999f) {
					ey = (float)Math.Atan2 (f.x, f.z);
					ez = (float)Math.Atan2 (r.y, u.y);
				} else {
					ey = (float)Math.Atan2 (-r.z, r.x);
					ez = 0;
				}
				return new Vector3 (Wrap (ex * Mathf.Rad2Deg), Wrap (ey * Mathf.Rad2Deg), Wrap (ez * Mathf.Rad2Deg));
			}
			set { this = Euler (value); }
		}
		static float Wrap (float a) { a %= 360; return a < 0 ? a + 360 : a; }

		public static Quaternion LookRotation (Vector3 forward, Vector3 up)
		{
			Vector3 f = forward.normalized;
			// A zero forward vector gives identity here with no log message, whereas Unity also
			// logs that the look rotation viewing vector is zero.
			if (f.sqrMagnitude < 1e-10f)
				return identity;
			Vector3 r = Vector3.Cross (up, f).normalized;
			if (r.sqrMagnitude < 1e-10f)
				r = Vector3.Cross (Vector3.forward, f).normalized;
			Vector3 u = Vector3.Cross (f, r);
			// rotation matrix columns r, u, f
			float m00 = r.x, m11 = u.y, m22 = f.z, tr = m00 + m11 + m22;
			Quaternion q;
			if (tr > 0) {
				float s = (float)Math.Sqrt (tr + 1) * 2;
				q = new Quaternion ((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, s / 4);
			} else if (m00 > m11 && m00 > m22) {
				float s = (float)Math.Sqrt (1 + m00 - m11 - m22) * 2;
				q = new Quaternion (s / 4, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
			} else if (m11 > m22) {
				float s = (float)Math.Sqrt (1 + m11 - m00 - m22) * 2;
				q = new Quaternion ((u.x + r.y) / s, s / 4, (f.y + u.z) / s, (f.x - r.z) / s);
			} else {
				float s = (float)Math.Sqrt (1 + m22 - m00 - m11) * 2;
				q = new Quaternion ((f.x + r.z) / s, (f.y + u.z) / s, s / 4, (r.y - u.x) / s);
			}
			return q.Normalized ();
		}
		public static Quaternion LookRotation (Vector3 forward) { return LookRotation (forward, Vector3.up); }

		public static Quaternion Inverse (Quaternion q) { return new Quaternion (-q.x, -q.y, -q.z, q.w); }

		public static Quaternion Slerp (Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp01 (t);
			float dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
			if (dot < 0) {
				b = new Quaternion (-b.x, -b.y, -b.z, -b.w);
				dot = -dot;
			}
			float wa = 1 - t, wb = t;
			if (dot < 0.9995f) {
				double th = Math.Acos (dot), sn = Math.Sin (th);
				wa = (float)(Math.Sin ((1 - t) * th) / sn);
				wb = (float)(Math.Sin (t * th) / sn);
			}
			return new Quaternion (a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb).Normalized ();
		}

		internal Quaternion Normalized ()
		{
			float m = (float)Math.Sqrt (x * x + y * y + z * z + w * w);
			return m > 0 ? new Quaternion (x / m, y / m, z / m, w / m) : identity;
		}

		public static Quaternion operator * (Quaternion a, Quaternion b)
		{
			return new Quaternion (
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator * (Quaternion q, Vector3 v)
		{
			Vector3 u = new Vector3 (q.x, q.y, q.z);
			Vector3 t = Vector3.Cross (u, v) * 2;
			return v + t * q.w + Vector3.Cross (u, t);
		}
		public override string ToString () { return "(" + x + ", " + y + ", " + z + ", " + w + ")"; }
	}

	public struct Matrix4x4
	{
		// column-major, as the engine's indexer: index = row + 4 * column
		public float m00, m10, m20, m30, m01, m11, m21, m31, m02, m12, m22, m32, m03, m13, m23, m33;

		public float this [int i] {
			get {
				switch (i) {
				case 0: return m00; case 1: return m10; case 2: return m20; case 3: return m30;
				case 4: return m01; case 5: return m11; case 6: return m21; case 7: return m31;
				case 8: return m02; case 9: return m12; case 10: return m22; case 11: return m32;
				case 12: return m03; case 13: return m13; case 14: return m23; case 15: return m33;
				default: throw new IndexOutOfRangeException ("Invalid matrix index!");
				}
			}
			set {
				switch (i) {
				case 0: m00 = value; break; case 1: m10 = value; break; case 2: m20 = value; break; case 3: m30 = value; break;
				case 4: m01 = value; break; case 5: m11 = value; break; case 6: m21 = value; break; case 7: m31 = value; break;
				case 8: m02 = value; break; case 9: m12 = value; break; case 10: m22 = value; break; case 11: m32 = value; break;
				case 12: m03 = value; break; case 13: m13 = value; break; case 14: m23 = value; break; case 15: m33 = value; break;
				default: throw new IndexOutOfRangeException ("Invalid matrix index!");
				}
			}
		}
		public float this [int row, int column] { get { return this [row + column * 4]; } set { this [row + column * 4] = value; } }

		public static Matrix4x4 identity { get { Matrix4x4 m = new Matrix4x4 (); m.m00 = m.m11 = m.m22 = m.m33 = 1; return m; } }

		public static Matrix4x4 TRS (Vector3 pos, Quaternion q, Vector3 s)
		{
			Matrix4x4 m = identity;
			Vector3[] axes = { q * new Vector3 (s.x, 0, 0), q * new Vector3 (0, s.y, 0), q * new Vector3 (0, 0, s.z), pos };
			for (int c = 0; c < 4; c++)
				for (int r = 0; r < 3; r++)
					m [r, c] = axes [c] [r];
			return m;
		}

		public static Matrix4x4 operator * (Matrix4x4 a, Matrix4x4 b)
		{
			Matrix4x4 m = new Matrix4x4 ();
			for (int r = 0; r < 4; r++)
				for (int c = 0; c < 4; c++) {
					float s = 0;
					for (int k = 0; k < 4; k++)
						s += a [r, k] * b [k, c];
					m [r, c] = s;
				}
			return m;
		}

		public static Vector4 operator * (Matrix4x4 a, Vector4 v)
		{
			float[] o = new float[4];
			for (int r = 0; r < 4; r++)
				o [r] = a [r, 0] * v.x + a [r, 1] * v.y + a [r, 2] * v.z + a [r, 3] * v.w;
			return new Vector4 (o [0], o [1], o [2], o [3]);
		}

		public Vector3 MultiplyPoint (Vector3 p)
		{
			Vector4 o = this * new Vector4 (p.x, p.y, p.z, 1);
			return new Vector3 (o.x, o.y, o.z) / o.w;
		}

		public Vector3 MultiplyVector (Vector3 v)
		{
			Vector4 o = this * new Vector4 (v.x, v.y, v.z, 0);
			return new Vector3 (o.x, o.y, o.z);
		}

		public Matrix4x4 inverse {
			get {
				// Gauss-Jordan elimination with partial pivoting
				double[,] a = new double[4, 8];
				for (int r = 0; r < 4; r++)
					for (int c = 0; c < 4; c++) {
						a [r, c] = this [r, c];
						a [r, c + 4] = r == c ? 1 : 0;
					}
				for (int c = 0; c < 4; c++) {
					int p = c;
					for (int r = c + 1; r < 4; r++)
						if (Math.Abs (a [r, c]) > Math.Abs (a [p, c]))
							p = r;
					if (Math.Abs (a [p, c]) < 1e-12)
						return new Matrix4x4 ();
					for (int k = 0; k < 8; k++) {
						double t = a [c, k];
						a [c, k] = a [p, k];
						a [p, k] = t;
					}
					double d = a [c, c];
					for (int k = 0; k < 8; k++)
						a [c, k] /= d;
					for (int r = 0; r < 4; r++)
						if (r != c) {
							double f = a [r, c];
							for (int k = 0; k < 8; k++)
								a [r, k] -= f * a [c, k];
						}
				}
				Matrix4x4 m = new Matrix4x4 ();
				for (int r = 0; r < 4; r++)
					for (int c = 0; c < 4; c++)
						m [r, c] = (float)a [r, c + 4];
				return m;
			}
		}
	}

	public static class Mathf
	{
		public const float Deg2Rad = (float)(Math.PI / 180);
		public const float Rad2Deg = (float)(180 / Math.PI);
		public static float Abs (float f) { return Math.Abs (f); }
		public static float Sign (float f) { return f >= 0 ? 1 : -1; }
		public static float Sin (float f) { return (float)Math.Sin (f); }
		public static float Cos (float f) { return (float)Math.Cos (f); }
		public static float Acos (float f) { return (float)Math.Acos (f); }
		public static float Atan2 (float y, float x) { return (float)Math.Atan2 (y, x); }
		public static float Round (float f) { return (float)Math.Round (f); }
		public static float Clamp (float v, float min, float max) { return v < min ? min : v > max ? max : v; }
		public static float Clamp01 (float v) { return Clamp (v, 0, 1); }
	}

	public static class Random
	{
		/// <summary>
		/// The generator starts from seed 0, so sequences repeat from run to run, unlike Unity,
		/// which seeds its generator randomly at startup; the seed can also only be set here, not
		/// read.
		/// </summary>
		static System.Random rng = new System.Random (0);
		public static int seed { set { rng = new System.Random (value); } }
		/// <summary>
		/// NextDouble is always below 1, so max itself is never returned, unlike Unity's float
		/// Range, which includes both ends.
		/// </summary>
		public static float Range (float min, float max) { return min + (float)rng.NextDouble () * (max - min); }
		// the top is excluded, as in the engine
		public static int Range (int min, int max) { return max <= min ? min : rng.Next (min, max); }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect (float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public Vector2 center { get { return new Vector2 (x + width / 2, y + height / 2); } }
		public bool Contains (Vector2 p) { return p.x >= x && p.x < x + width && p.y >= y && p.y < y + height; }
		public bool Contains (Vector3 p) { return Contains ((Vector2)p); }
		public override string ToString () { return "(x:" + x + ", y:" + y + ", width:" + width + ", height:" + height + ")"; }
	}

	public struct Bounds
	{
		public Vector3 center, extents;
		public Bounds (Vector3 center, Vector3 size) { this.center = center; extents = size / 2; }
		public Vector3 size { get { return extents * 2; } }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }
		public bool Intersects (Bounds b)
		{
			return min.x <= b.max.x && max.x >= b.min.x && min.y <= b.max.y && max.y >= b.min.y && min.z <= b.max.z && max.z >= b.min.z;
		}
		public bool Contains (Vector3 p)
		{
			return p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y && p.z >= min.z && p.z <= max.z;
		}
		public void Encapsulate (Vector3 p)
		{
			Vector3 lo = Vector3.Min (min, p), hi = Vector3.Max (max, p);
			center = (lo + hi) / 2;
			extents = (hi - lo) / 2;
		}
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color (float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color red { get { return new Color (1, 0, 0, 1); } }
		public static Color white { get { return new Color (1, 1, 1, 1); } }
	}
}
