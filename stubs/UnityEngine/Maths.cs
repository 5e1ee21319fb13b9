// Stand-in for the Unity engine's maths value types: vectors, quaternions (Euler in ZXY order), colours, Mathf, Rect, Matrix4x4, Bounds, Ray.
using System;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2(float a_X, float a_Y) { x = a_X; y = a_Y; }

		public static Vector2 zero { get { return new Vector2(0f, 0f); } }
		public static Vector2 one { get { return new Vector2(1f, 1f); } }

		public float magnitude { get { return Mathf.Sqrt(x * x + y * y); } }
		public float sqrMagnitude { get { return x * x + y * y; } }
		public Vector2 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
		public void Normalize() { this = normalized; }

		public static float Distance(Vector2 a_A, Vector2 a_B) { return (a_A - a_B).magnitude; }

		public static Vector2 operator +(Vector2 a_A, Vector2 a_B) { return new Vector2(a_A.x + a_B.x, a_A.y + a_B.y); }
		public static Vector2 operator -(Vector2 a_A, Vector2 a_B) { return new Vector2(a_A.x - a_B.x, a_A.y - a_B.y); }
		public static Vector2 operator -(Vector2 a_A) { return new Vector2(-a_A.x, -a_A.y); }
		public static Vector2 operator *(Vector2 a_A, float a_D) { return new Vector2(a_A.x * a_D, a_A.y * a_D); }
		public static Vector2 operator *(float a_D, Vector2 a_A) { return new Vector2(a_A.x * a_D, a_A.y * a_D); }
		public static Vector2 operator /(Vector2 a_A, float a_D) { return new Vector2(a_A.x / a_D, a_A.y / a_D); }
		public static bool operator ==(Vector2 a_A, Vector2 a_B) { return (a_A - a_B).sqrMagnitude < 9.99999944E-11f; }
		public static bool operator !=(Vector2 a_A, Vector2 a_B) { return !(a_A == a_B); }
		public static implicit operator Vector2(Vector3 a_V) { return new Vector2(a_V.x, a_V.y); }
		public static implicit operator Vector3(Vector2 a_V) { return new Vector3(a_V.x, a_V.y, 0f); }
		public override bool Equals(object a_O) { return a_O is Vector2 && x.Equals(((Vector2)a_O).x) && y.Equals(((Vector2)a_O).y); }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2); }
		public override string ToString() { return "(" + Mathf.F1(x) + ", " + Mathf.F1(y) + ")"; }
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float a_X, float a_Y, float a_Z) { x = a_X; y = a_Y; z = a_Z; }
		public Vector3(float a_X, float a_Y) { x = a_X; y = a_Y; z = 0f; }

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
		public static Vector3 down { get { return new Vector3(0f, -1f, 0f); } }
		public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }
		public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }

		public float magnitude { get { return Mathf.Sqrt(x * x + y * y + z * z); } }
		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public Vector3 normalized { get { return Normalize(this); } }
		public void Normalize() { this = Normalize(this); }
		public void Scale(Vector3 a_S) { x *= a_S.x; y *= a_S.y; z *= a_S.z; }

		public static Vector3 Normalize(Vector3 a_V) { float m = a_V.magnitude; return m > 1e-5f ? a_V / m : zero; }
		public static float Magnitude(Vector3 a_V) { return a_V.magnitude; }
		public static float SqrMagnitude(Vector3 a_V) { return a_V.sqrMagnitude; }
		public static float Distance(Vector3 a_A, Vector3 a_B) { return (a_A - a_B).magnitude; }
		public static Vector3 ClampMagnitude(Vector3 a_V, float a_Max) { return a_V.magnitude > a_Max ? Normalize(a_V) * a_Max : a_V; }
		public static float Dot(Vector3 a_A, Vector3 a_B) { return a_A.x * a_B.x + a_A.y * a_B.y + a_A.z * a_B.z; }
		public static Vector3 Cross(Vector3 a_A, Vector3 a_B) { return new Vector3(a_A.y * a_B.z - a_A.z * a_B.y, a_A.z * a_B.x - a_A.x * a_B.z, a_A.x * a_B.y - a_A.y * a_B.x); }
		public static Vector3 Scale(Vector3 a_A, Vector3 a_B) { return new Vector3(a_A.x * a_B.x, a_A.y * a_B.y, a_A.z * a_B.z); }
		public static Vector3 Lerp(Vector3 a_A, Vector3 a_B, float a_T) { a_T = Mathf.Clamp01(a_T); return new Vector3(a_A.x + (a_B.x - a_A.x) * a_T, a_A.y + (a_B.y - a_A.y) * a_T, a_A.z + (a_B.z - a_A.z) * a_T); }
		public static Vector3 Min(Vector3 a_A, Vector3 a_B) { return new Vector3(Mathf.Min(a_A.x, a_B.x), Mathf.Min(a_A.y, a_B.y), Mathf.Min(a_A.z, a_B.z)); }
		public static Vector3 Max(Vector3 a_A, Vector3 a_B) { return new Vector3(Mathf.Max(a_A.x, a_B.x), Mathf.Max(a_A.y, a_B.y), Mathf.Max(a_A.z, a_B.z)); }
		public static float Angle(Vector3 a_From, Vector3 a_To)
		{
			return (float)Math.Acos(Mathf.Clamp(Dot(a_From.normalized, a_To.normalized), -1f, 1f)) * Mathf.Rad2Deg;
		}
		public static Vector3 MoveTowards(Vector3 a_Current, Vector3 a_Target, float a_MaxDelta)
		{
			Vector3 d = a_Target - a_Current;
			float m = d.magnitude;
			return m <= a_MaxDelta || m == 0f ? a_Target : a_Current + d / m * a_MaxDelta;
		}

		public static Vector3 operator +(Vector3 a_A, Vector3 a_B) { return new Vector3(a_A.x + a_B.x, a_A.y + a_B.y, a_A.z + a_B.z); }
		public static Vector3 operator -(Vector3 a_A, Vector3 a_B) { return new Vector3(a_A.x - a_B.x, a_A.y - a_B.y, a_A.z - a_B.z); }
		public static Vector3 operator -(Vector3 a_A) { return new Vector3(-a_A.x, -a_A.y, -a_A.z); }
		public static Vector3 operator *(Vector3 a_A, float a_D) { return new Vector3(a_A.x * a_D, a_A.y * a_D, a_A.z * a_D); }
		public static Vector3 operator *(float a_D, Vector3 a_A) { return new Vector3(a_A.x * a_D, a_A.y * a_D, a_A.z * a_D); }
		public static Vector3 operator /(Vector3 a_A, float a_D) { return new Vector3(a_A.x / a_D, a_A.y / a_D, a_A.z / a_D); }
		public static bool operator ==(Vector3 a_A, Vector3 a_B) { return (a_A - a_B).sqrMagnitude < 9.99999944E-11f; }
		public static bool operator !=(Vector3 a_A, Vector3 a_B) { return !(a_A == a_B); }
		public override bool Equals(object a_O) { if (!(a_O is Vector3)) return false; Vector3 v = (Vector3)a_O; return x.Equals(v.x) && y.Equals(v.y) && z.Equals(v.z); }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2); }
		public override string ToString() { return "(" + Mathf.F1(x) + ", " + Mathf.F1(y) + ", " + Mathf.F1(z) + ")"; }
	}

	public struct Vector4
	{
		public float x, y, z, w;

		public Vector4(float a_X, float a_Y, float a_Z, float a_W) { x = a_X; y = a_Y; z = a_Z; w = a_W; }
		public Vector4(float a_X, float a_Y, float a_Z) { x = a_X; y = a_Y; z = a_Z; w = 0f; }

		public static Vector4 zero { get { return new Vector4(0f, 0f, 0f, 0f); } }

		public static Vector4 operator +(Vector4 a_A, Vector4 a_B) { return new Vector4(a_A.x + a_B.x, a_A.y + a_B.y, a_A.z + a_B.z, a_A.w + a_B.w); }
		public static Vector4 operator -(Vector4 a_A, Vector4 a_B) { return new Vector4(a_A.x - a_B.x, a_A.y - a_B.y, a_A.z - a_B.z, a_A.w - a_B.w); }
		public static Vector4 operator *(Vector4 a_A, float a_D) { return new Vector4(a_A.x * a_D, a_A.y * a_D, a_A.z * a_D, a_A.w * a_D); }
		public static Vector4 operator /(Vector4 a_A, float a_D) { return new Vector4(a_A.x / a_D, a_A.y / a_D, a_A.z / a_D, a_A.w / a_D); }
		public static implicit operator Vector4(Vector3 a_V) { return new Vector4(a_V.x, a_V.y, a_V.z, 0f); }
		public static implicit operator Vector3(Vector4 a_V) { return new Vector3(a_V.x, a_V.y, a_V.z); }
		public static implicit operator Vector4(Vector2 a_V) { return new Vector4(a_V.x, a_V.y, 0f, 0f); }
		public override string ToString() { return "(" + Mathf.F1(x) + ", " + Mathf.F1(y) + ", " + Mathf.F1(z) + ", " + Mathf.F1(w) + ")"; }
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion(float a_X, float a_Y, float a_Z, float a_W) { x = a_X; y = a_Y; z = a_Z; w = a_W; }

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		// Unity's order: about z, then x, then y (q = qy * qx * qz)
		public static Quaternion Euler(float a_X, float a_Y, float a_Z)
		{
			return AngleAxis(a_Y, Vector3.up) * AngleAxis(a_X, Vector3.right) * AngleAxis(a_Z, Vector3.forward);
		}
		public static Quaternion Euler(Vector3 a_Euler) { return Euler(a_Euler.x, a_Euler.y, a_Euler.z); }

		public Vector3 eulerAngles
		{
			get
			{
				double sx = 2.0 * (w * x - y * z);
				double ex, ey, ez;
				if (Math.Abs(sx) > 0.999999)
				{
					ex = Math.Sign(sx) * Math.PI / 2.0;
					ey = Math.Atan2(2.0 * (w * y - x * z), 1.0 - 2.0 * (y * y + z * z));
					ez = 0.0;
				}
				else
				{
					ex = Math.Asin(sx);
					ey = Math.Atan2(2.0 * (x * z + w * y), 1.0 - 2.0 * (x * x + y * y));
					ez = Math.Atan2(2.0 * (x * y + w * z), 1.0 - 2.0 * (x * x + z * z));
				}
				return new Vector3(Deg(ex), Deg(ey), Deg(ez));
			}
			set { this = Euler(value); }
		}

		static float Deg(double a_Rad)
		{
			float d = (float)(a_Rad * 180.0 / Math.PI) % 360f;
			if (d < 0f)
				d += 360f;
			return d > 359.999f ? 0f : d;
		}

		public static Quaternion AngleAxis(float a_Angle, Vector3 a_Axis)
		{
			Vector3 n = a_Axis.normalized;
			double h = a_Angle * Math.PI / 360.0;
			float s = (float)Math.Sin(h);
			return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(h));
		}

		public static Quaternion FromToRotation(Vector3 a_From, Vector3 a_To)
		{
			Vector3 axis = Vector3.Cross(a_From, a_To);
			float angle = Vector3.Angle(a_From, a_To);
			if (axis.sqrMagnitude < 1e-12f)
			{
				if (Vector3.Dot(a_From, a_To) >= 0f)
					return identity;
				axis = Vector3.Cross(a_From, Vector3.right);
				if (axis.sqrMagnitude < 1e-12f)
					axis = Vector3.Cross(a_From, Vector3.up);
				angle = 180f;
			}
			return AngleAxis(angle, axis);
		}

		public static Quaternion LookRotation(Vector3 a_Forward) { return LookRotation(a_Forward, Vector3.up); }
		public static Quaternion LookRotation(Vector3 a_Forward, Vector3 a_Up)
		{
			Vector3 f = a_Forward.normalized;
			if (f.sqrMagnitude < 1e-10f)
				return identity;
			Vector3 r = Vector3.Cross(a_Up, f);
			if (r.sqrMagnitude < 1e-10f)
				return FromToRotation(Vector3.forward, f);
			// turn forward onto f, then roll about f until up lies in the plane of f and a_Up
			Quaternion q = FromToRotation(Vector3.forward, f);
			Vector3 u = q * Vector3.up, want = Vector3.Cross(f, r.normalized);
			float roll = Vector3.Angle(u, want) * (Vector3.Dot(Vector3.Cross(u, want), f) < 0f ? -1f : 1f);
			return AngleAxis(roll, f) * q;
		}

		static Quaternion Normalize(Quaternion a_Q)
		{
			float m = Mathf.Sqrt(Dot(a_Q, a_Q));
			return m < 1e-8f ? identity : new Quaternion(a_Q.x / m, a_Q.y / m, a_Q.z / m, a_Q.w / m);
		}

		public static float Dot(Quaternion a_A, Quaternion a_B) { return a_A.x * a_B.x + a_A.y * a_B.y + a_A.z * a_B.z + a_A.w * a_B.w; }
		public static float Angle(Quaternion a_A, Quaternion a_B) { return (float)Math.Acos(Math.Min(Math.Abs(Dot(a_A, a_B)), 1f)) * 2f * Mathf.Rad2Deg; }
		public static Quaternion Inverse(Quaternion a_Q) { float n = Dot(a_Q, a_Q); return n < 1e-12f ? a_Q : new Quaternion(-a_Q.x / n, -a_Q.y / n, -a_Q.z / n, a_Q.w / n); }

		public static Quaternion Lerp(Quaternion a_A, Quaternion a_B, float a_T)
		{
			a_T = Mathf.Clamp01(a_T);
			float s = Dot(a_A, a_B) < 0f ? -1f : 1f;
			return Normalize(new Quaternion(a_A.x + (s * a_B.x - a_A.x) * a_T, a_A.y + (s * a_B.y - a_A.y) * a_T, a_A.z + (s * a_B.z - a_A.z) * a_T, a_A.w + (s * a_B.w - a_A.w) * a_T));
		}

		public static Quaternion Slerp(Quaternion a_A, Quaternion a_B, float a_T)
		{
			a_T = Mathf.Clamp01(a_T);
			double d = Dot(a_A, a_B);
			if (d < 0.0)
			{
				a_B = new Quaternion(-a_B.x, -a_B.y, -a_B.z, -a_B.w);
				d = -d;
			}
			if (d > 0.9995)
				return Lerp(a_A, a_B, a_T);
			double th = Math.Acos(d), sn = Math.Sin(th);
			float wa = (float)(Math.Sin((1.0 - a_T) * th) / sn), wb = (float)(Math.Sin(a_T * th) / sn);
			return new Quaternion(a_A.x * wa + a_B.x * wb, a_A.y * wa + a_B.y * wb, a_A.z * wa + a_B.z * wb, a_A.w * wa + a_B.w * wb);
		}

		public static Quaternion operator *(Quaternion a_A, Quaternion a_B)
		{
			return new Quaternion(
				a_A.w * a_B.x + a_A.x * a_B.w + a_A.y * a_B.z - a_A.z * a_B.y,
				a_A.w * a_B.y + a_A.y * a_B.w + a_A.z * a_B.x - a_A.x * a_B.z,
				a_A.w * a_B.z + a_A.z * a_B.w + a_A.x * a_B.y - a_A.y * a_B.x,
				a_A.w * a_B.w - a_A.x * a_B.x - a_A.y * a_B.y - a_A.z * a_B.z);
		}

		public static Vector3 operator *(Quaternion a_Q, Vector3 a_V)
		{
			// v + 2w(q x v) + 2 q x (q x v)
			Vector3 q = new Vector3(a_Q.x, a_Q.y, a_Q.z);
			Vector3 t = Vector3.Cross(q, a_V) * 2f;
			return a_V + t * a_Q.w + Vector3.Cross(q, t);
		}

		public static bool operator ==(Quaternion a_A, Quaternion a_B) { return Dot(a_A, a_B) > 0.999999f; }
		public static bool operator !=(Quaternion a_A, Quaternion a_B) { return !(a_A == a_B); }
		public override bool Equals(object a_O) { if (!(a_O is Quaternion)) return false; Quaternion q = (Quaternion)a_O; return x.Equals(q.x) && y.Equals(q.y) && z.Equals(q.z) && w.Equals(q.w); }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1); }
		public override string ToString() { return "(" + Mathf.F1(x) + ", " + Mathf.F1(y) + ", " + Mathf.F1(z) + ", " + Mathf.F1(w) + ")"; }
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float a_R, float a_G, float a_B, float a_A) { r = a_R; g = a_G; b = a_B; a = a_A; }
		public Color(float a_R, float a_G, float a_B) { r = a_R; g = a_G; b = a_B; a = 1f; }

		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
		public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
		public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
		public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
		public static Color blue { get { return new Color(0f, 0f, 1f, 1f); } }
		public static Color yellow { get { return new Color(1f, 0.921568632f, 0.0156862754f, 1f); } }
		public static Color cyan { get { return new Color(0f, 1f, 1f, 1f); } }
		public static Color magenta { get { return new Color(1f, 0f, 1f, 1f); } }
		public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }
		public static Color grey { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }
		public static Color clear { get { return new Color(0f, 0f, 0f, 0f); } }

		public static Color Lerp(Color a_A, Color a_B, float a_T)
		{
			a_T = Mathf.Clamp01(a_T);
			return new Color(a_A.r + (a_B.r - a_A.r) * a_T, a_A.g + (a_B.g - a_A.g) * a_T, a_A.b + (a_B.b - a_A.b) * a_T, a_A.a + (a_B.a - a_A.a) * a_T);
		}

		public static Color operator +(Color a_A, Color a_B) { return new Color(a_A.r + a_B.r, a_A.g + a_B.g, a_A.b + a_B.b, a_A.a + a_B.a); }
		public static Color operator -(Color a_A, Color a_B) { return new Color(a_A.r - a_B.r, a_A.g - a_B.g, a_A.b - a_B.b, a_A.a - a_B.a); }
		public static Color operator *(Color a_A, Color a_B) { return new Color(a_A.r * a_B.r, a_A.g * a_B.g, a_A.b * a_B.b, a_A.a * a_B.a); }
		public static Color operator *(Color a_A, float a_D) { return new Color(a_A.r * a_D, a_A.g * a_D, a_A.b * a_D, a_A.a * a_D); }
		public static Color operator *(float a_D, Color a_A) { return a_A * a_D; }
		public static Color operator /(Color a_A, float a_D) { return new Color(a_A.r / a_D, a_A.g / a_D, a_A.b / a_D, a_A.a / a_D); }
		public static bool operator ==(Color a_A, Color a_B) { Color d = a_A - a_B; return d.r * d.r + d.g * d.g + d.b * d.b + d.a * d.a < 9.99999944E-11f; }
		public static bool operator !=(Color a_A, Color a_B) { return !(a_A == a_B); }
		public static implicit operator Vector4(Color a_C) { return new Vector4(a_C.r, a_C.g, a_C.b, a_C.a); }
		public static implicit operator Color(Vector4 a_V) { return new Color(a_V.x, a_V.y, a_V.z, a_V.w); }
		public override bool Equals(object a_O) { return a_O is Color && ((Color)a_O).r.Equals(r) && ((Color)a_O).g.Equals(g) && ((Color)a_O).b.Equals(b) && ((Color)a_O).a.Equals(a); }
		public override int GetHashCode() { return r.GetHashCode() ^ (g.GetHashCode() << 2) ^ (b.GetHashCode() >> 2) ^ (a.GetHashCode() >> 1); }
		public override string ToString() { return "RGBA(" + Mathf.F3(r) + ", " + Mathf.F3(g) + ", " + Mathf.F3(b) + ", " + Mathf.F3(a) + ")"; }
	}

	public struct Color32
	{
		public byte r, g, b, a;

		public Color32(byte a_R, byte a_G, byte a_B, byte a_A) { r = a_R; g = a_G; b = a_B; a = a_A; }

		static byte B(float a_F) { return (byte)Mathf.Clamp(Mathf.RoundToInt(a_F * 255f), 0, 255); }
		public static implicit operator Color32(Color a_C) { return new Color32(B(a_C.r), B(a_C.g), B(a_C.b), B(a_C.a)); }
		public static implicit operator Color(Color32 a_C) { return new Color(a_C.r / 255f, a_C.g / 255f, a_C.b / 255f, a_C.a / 255f); }
		public override string ToString() { return "RGBA(" + r + ", " + g + ", " + b + ", " + a + ")"; }
	}

	public struct Mathf
	{
		public const float PI = 3.14159274f;
		public const float Infinity = float.PositiveInfinity;
		public const float NegativeInfinity = float.NegativeInfinity;
		public const float Deg2Rad = 0.0174532924f;
		public const float Rad2Deg = 57.29578f;
		public static readonly float Epsilon = float.Epsilon;

		internal static string F1(float a_F) { return a_F.ToString("F1", CultureInfo.InvariantCulture); }
		internal static string F3(float a_F) { return a_F.ToString("F3", CultureInfo.InvariantCulture); }

		public static float Sin(float a_F) { return (float)Math.Sin(a_F); }
		public static float Cos(float a_F) { return (float)Math.Cos(a_F); }
		public static float Atan2(float a_Y, float a_X) { return (float)Math.Atan2(a_Y, a_X); }
		public static float Sqrt(float a_F) { return (float)Math.Sqrt(a_F); }
		public static float Pow(float a_F, float a_P) { return (float)Math.Pow(a_F, a_P); }
		public static float Abs(float a_F) { return Math.Abs(a_F); }
		public static int Abs(int a_I) { return Math.Abs(a_I); }
		public static float Sign(float a_F) { return a_F >= 0f ? 1f : -1f; }

		public static float Min(float a_A, float a_B) { return a_A < a_B ? a_A : a_B; }
		public static int Min(int a_A, int a_B) { return a_A < a_B ? a_A : a_B; }
		public static float Min(params float[] a_V) { if (a_V.Length == 0) return 0f; float m = a_V[0]; foreach (float v in a_V) if (v < m) m = v; return m; }
		public static int Min(params int[] a_V) { if (a_V.Length == 0) return 0; int m = a_V[0]; foreach (int v in a_V) if (v < m) m = v; return m; }
		public static float Max(float a_A, float a_B) { return a_A > a_B ? a_A : a_B; }
		public static int Max(int a_A, int a_B) { return a_A > a_B ? a_A : a_B; }
		public static float Max(params float[] a_V) { if (a_V.Length == 0) return 0f; float m = a_V[0]; foreach (float v in a_V) if (v > m) m = v; return m; }
		public static int Max(params int[] a_V) { if (a_V.Length == 0) return 0; int m = a_V[0]; foreach (int v in a_V) if (v > m) m = v; return m; }

		// halves go to the even number, as in Unity
		public static float Round(float a_F) { return (float)Math.Round(a_F); }
		public static int RoundToInt(float a_F) { return (int)Math.Round(a_F); }
		public static float Floor(float a_F) { return (float)Math.Floor(a_F); }
		public static int FloorToInt(float a_F) { return (int)Math.Floor(a_F); }
		public static int CeilToInt(float a_F) { return (int)Math.Ceiling(a_F); }

		public static float Clamp(float a_V, float a_Min, float a_Max) { return a_V < a_Min ? a_Min : a_V > a_Max ? a_Max : a_V; }
		public static int Clamp(int a_V, int a_Min, int a_Max) { return a_V < a_Min ? a_Min : a_V > a_Max ? a_Max : a_V; }
		public static float Clamp01(float a_V) { return a_V < 0f ? 0f : a_V > 1f ? 1f : a_V; }
		public static float Lerp(float a_A, float a_B, float a_T) { return a_A + (a_B - a_A) * Clamp01(a_T); }
		public static float Repeat(float a_T, float a_Length) { return Clamp(a_T - Floor(a_T / a_Length) * a_Length, 0f, a_Length); }
		public static float PingPong(float a_T, float a_Length) { a_T = Repeat(a_T, a_Length * 2f); return a_Length - Abs(a_T - a_Length); }
		public static bool Approximately(float a_A, float a_B) { return Abs(a_B - a_A) < Max(1E-06f * Max(Abs(a_A), Abs(a_B)), Epsilon * 8f); }
		public static float MoveTowards(float a_Current, float a_Target, float a_MaxDelta) { return Abs(a_Target - a_Current) <= a_MaxDelta ? a_Target : a_Current + Sign(a_Target - a_Current) * a_MaxDelta; }
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float a_X, float a_Y, float a_Width, float a_Height) { x = a_X; y = a_Y; width = a_Width; height = a_Height; }

		public float xMin { get { return x; } set { float m = xMax; x = value; width = m - x; } }
		public float yMin { get { return y; } set { float m = yMax; y = value; height = m - y; } }
		public float xMax { get { return x + width; } set { width = value - x; } }
		public float yMax { get { return y + height; } set { height = value - y; } }
		public Vector2 center { get { return new Vector2(x + width / 2f, y + height / 2f); } }

		public bool Contains(Vector2 a_P) { return a_P.x >= xMin && a_P.x < xMax && a_P.y >= yMin && a_P.y < yMax; }
		public bool Contains(Vector3 a_P) { return Contains((Vector2)a_P); }
		public override string ToString() { return "(x:" + Mathf.F1(x) + ", y:" + Mathf.F1(y) + ", width:" + Mathf.F1(width) + ", height:" + Mathf.F1(height) + ")"; }
	}

	public struct Matrix4x4
	{
		public float m00, m10, m20, m30, m01, m11, m21, m31, m02, m12, m22, m32, m03, m13, m23, m33;

		public float this[int a_Row, int a_Column] { get { return this[a_Row + a_Column * 4]; } set { this[a_Row + a_Column * 4] = value; } }

		// column-major, as Unity: the fields are laid out in that order
		public float this[int a_I]
		{
			get { if (a_I < 0 || a_I > 15) throw new IndexOutOfRangeException("Invalid matrix index!"); return Unsafe.Add(ref m00, a_I); }
			set { if (a_I < 0 || a_I > 15) throw new IndexOutOfRangeException("Invalid matrix index!"); Unsafe.Add(ref m00, a_I) = value; }
		}

		public static Matrix4x4 zero { get { return new Matrix4x4(); } }
		public static Matrix4x4 identity { get { Matrix4x4 m = new Matrix4x4(); m.m00 = m.m11 = m.m22 = m.m33 = 1f; return m; } }

		public Vector4 GetColumn(int a_I) { return new Vector4(this[0, a_I], this[1, a_I], this[2, a_I], this[3, a_I]); }
		public void SetColumn(int a_I, Vector4 a_V) { this[0, a_I] = a_V.x; this[1, a_I] = a_V.y; this[2, a_I] = a_V.z; this[3, a_I] = a_V.w; }

		public static Matrix4x4 TRS(Vector3 a_Pos, Quaternion a_Rot, Vector3 a_Scale)
		{
			Matrix4x4 m = identity;
			Vector3 cx = a_Rot * new Vector3(a_Scale.x, 0f, 0f), cy = a_Rot * new Vector3(0f, a_Scale.y, 0f), cz = a_Rot * new Vector3(0f, 0f, a_Scale.z);
			m.SetColumn(0, cx);
			m.SetColumn(1, cy);
			m.SetColumn(2, cz);
			m.SetColumn(3, new Vector4(a_Pos.x, a_Pos.y, a_Pos.z, 1f));
			return m;
		}

		public Matrix4x4 inverse
		{
			get
			{
				// Gauss-Jordan on [M | I]
				double[,] a = new double[4, 8];
				for (int r = 0; r < 4; r++)
				{
					for (int c = 0; c < 4; c++)
						a[r, c] = this[r, c];
					a[r, r + 4] = 1.0;
				}
				for (int c = 0; c < 4; c++)
				{
					int p = c;
					for (int r = c + 1; r < 4; r++)
						if (Math.Abs(a[r, c]) > Math.Abs(a[p, c]))
							p = r;
					if (Math.Abs(a[p, c]) < 1e-12)
						return zero;
					for (int k = 0; k < 8; k++) { double t = a[c, k]; a[c, k] = a[p, k]; a[p, k] = t; }
					double d = a[c, c];
					for (int k = 0; k < 8; k++)
						a[c, k] /= d;
					for (int r = 0; r < 4; r++)
					{
						if (r == c)
							continue;
						double f = a[r, c];
						for (int k = 0; k < 8; k++)
							a[r, k] -= f * a[c, k];
					}
				}
				Matrix4x4 m = new Matrix4x4();
				for (int r = 0; r < 4; r++)
					for (int c = 0; c < 4; c++)
						m[r, c] = (float)a[r, c + 4];
				return m;
			}
		}

		public static Matrix4x4 operator *(Matrix4x4 a_A, Matrix4x4 a_B)
		{
			Matrix4x4 m = new Matrix4x4();
			for (int r = 0; r < 4; r++)
				for (int c = 0; c < 4; c++)
					m[r, c] = a_A[r, 0] * a_B[0, c] + a_A[r, 1] * a_B[1, c] + a_A[r, 2] * a_B[2, c] + a_A[r, 3] * a_B[3, c];
			return m;
		}

		public static Vector4 operator *(Matrix4x4 a_M, Vector4 a_V)
		{
			return new Vector4(
				a_M.m00 * a_V.x + a_M.m01 * a_V.y + a_M.m02 * a_V.z + a_M.m03 * a_V.w,
				a_M.m10 * a_V.x + a_M.m11 * a_V.y + a_M.m12 * a_V.z + a_M.m13 * a_V.w,
				a_M.m20 * a_V.x + a_M.m21 * a_V.y + a_M.m22 * a_V.z + a_M.m23 * a_V.w,
				a_M.m30 * a_V.x + a_M.m31 * a_V.y + a_M.m32 * a_V.z + a_M.m33 * a_V.w);
		}

		public Vector3 MultiplyPoint(Vector3 a_P)
		{
			Vector4 v = this * new Vector4(a_P.x, a_P.y, a_P.z, 1f);
			return v.w == 0f ? (Vector3)v : (Vector3)v / v.w;
		}
		public Vector3 MultiplyPoint3x4(Vector3 a_P) { return this * new Vector4(a_P.x, a_P.y, a_P.z, 1f); }
		public Vector3 MultiplyVector(Vector3 a_V) { return this * new Vector4(a_V.x, a_V.y, a_V.z, 0f); }
	}

	public struct Bounds
	{
		public Vector3 center, extents;

		public Bounds(Vector3 a_Center, Vector3 a_Size) { center = a_Center; extents = a_Size * 0.5f; }

		public Vector3 size { get { return extents * 2f; } set { extents = value * 0.5f; } }
		public Vector3 min { get { return center - extents; } set { SetMinMax(value, max); } }
		public Vector3 max { get { return center + extents; } set { SetMinMax(min, value); } }

		public void SetMinMax(Vector3 a_Min, Vector3 a_Max) { extents = (a_Max - a_Min) * 0.5f; center = a_Min + extents; }
		public void Encapsulate(Vector3 a_P) { SetMinMax(Vector3.Min(min, a_P), Vector3.Max(max, a_P)); }
		public void Encapsulate(Bounds a_B) { Encapsulate(a_B.min); Encapsulate(a_B.max); }
		public bool Contains(Vector3 a_P)
		{
			Vector3 lo = min, hi = max;
			return a_P.x >= lo.x && a_P.y >= lo.y && a_P.z >= lo.z && a_P.x <= hi.x && a_P.y <= hi.y && a_P.z <= hi.z;
		}
	}

	public struct Ray
	{
		Vector3 m_Origin, m_Direction;

		public Ray(Vector3 a_Origin, Vector3 a_Direction) { m_Origin = a_Origin; m_Direction = a_Direction.normalized; }

		public Vector3 origin { get { return m_Origin; } set { m_Origin = value; } }
		public Vector3 direction { get { return m_Direction; } set { m_Direction = value.normalized; } }
		public Vector3 GetPoint(float a_Distance) { return m_Origin + m_Direction * a_Distance; }
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;

		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public struct LayerMask
	{
		static readonly string[] s_Names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water" };

		public int value;

		public static implicit operator int(LayerMask a_Mask) { return a_Mask.value; }
		public static implicit operator LayerMask(int a_Value) { LayerMask m; m.value = a_Value; return m; }

		public static int NameToLayer(string a_Name) { int i = Array.IndexOf(s_Names, a_Name); return string.IsNullOrEmpty(a_Name) ? -1 : i; }
	}
}
