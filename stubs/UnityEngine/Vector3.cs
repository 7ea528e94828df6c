// Stand-in for UnityEngine.Vector3 (part of the plain stand-in of the Unity engine): a 3D vector with
// Unity's members. Left-handed: x right, y up, z forward. == is approximate, as in Unity.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public float this[int index]
		{
			get
			{
				switch (index)
				{
					case 0: return x;
					case 1: return y;
					case 2: return z;
					default: throw new IndexOutOfRangeException("Invalid Vector3 index!");
				}
			}
			set
			{
				switch (index)
				{
					case 0: x = value; break;
					case 1: y = value; break;
					case 2: z = value; break;
					default: throw new IndexOutOfRangeException("Invalid Vector3 index!");
				}
			}
		}

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
		public static Vector3 down { get { return new Vector3(0f, -1f, 0f); } }
		public static Vector3 left { get { return new Vector3(-1f, 0f, 0f); } }
		public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
		public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }

		public float magnitude { get { return Mathf.Sqrt(x * x + y * y + z * z); } }
		public float sqrMagnitude { get { return x * x + y * y + z * z; } }

		public Vector3 normalized
		{
			get
			{
				Vector3 v = this;
				v.Normalize();
				return v;
			}
		}

		public void Normalize()
		{
			float m = magnitude;
			this = m > 1E-05f ? this / m : zero;
		}

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}

		// Unity: turns the direction by the fraction t of the angle and lerps the length.
		public static Vector3 Slerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01(t);
			float ma = a.magnitude, mb = b.magnitude;
			if (ma < 1E-05f || mb < 1E-05f) return Lerp(a, b, t);
			float length = ma + (mb - ma) * t;
			float dot = Dot(a, b) / (ma * mb);
			if (dot > 1f - 1E-05f) return Lerp(a, b, t);
			Vector3 an = a / ma;
			Vector3 axis;
			float angle;
			if (dot < -1f + 1E-05f)
			{
				axis = Mathf.Abs(an.x) < 0.9f ? Cross(an, right).normalized : Cross(an, up).normalized;
				angle = 180f * t;
			}
			else
			{
				axis = Cross(a, b).normalized;
				angle = Mathf.Acos(dot) * Mathf.Rad2Deg * t;
			}
			return Quaternion.AngleAxis(angle, axis) * an * length;
		}

		public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

		public static Vector3 Cross(Vector3 lhs, Vector3 rhs)
		{
			return new Vector3(lhs.y * rhs.z - lhs.z * rhs.y, lhs.z * rhs.x - lhs.x * rhs.z, lhs.x * rhs.y - lhs.y * rhs.x);
		}

		public static float Dot(Vector3 lhs, Vector3 rhs) { return lhs.x * rhs.x + lhs.y * rhs.y + lhs.z * rhs.z; }

		// Unsigned angle in degrees, 0..180.
		public static float Angle(Vector3 from, Vector3 to)
		{
			return Mathf.Acos(Mathf.Clamp(Dot(from.normalized, to.normalized), -1f, 1f)) * Mathf.Rad2Deg;
		}

		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }

		public static float SqrMagnitude(Vector3 a) { return a.x * a.x + a.y * a.y + a.z * a.z; }

		public static Vector3 Min(Vector3 a, Vector3 b)
		{
			return new Vector3(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), Mathf.Min(a.z, b.z));
		}

		public static Vector3 Max(Vector3 a, Vector3 b)
		{
			return new Vector3(Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y), Mathf.Max(a.z, b.z));
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }

		// Unity: equal when the difference is shorter than about 1e-5.
		public static bool operator ==(Vector3 lhs, Vector3 rhs) { return SqrMagnitude(lhs - rhs) < 9.99999944E-11f; }
		public static bool operator !=(Vector3 lhs, Vector3 rhs) { return !(lhs == rhs); }

		public override bool Equals(object other)
		{
			if (!(other is Vector3)) return false;
			Vector3 v = (Vector3)other;
			return x.Equals(v.x) && y.Equals(v.y) && z.Equals(v.z);
		}

		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2); }

		public override string ToString() { return ToString("F1"); }

		public string ToString(string format)
		{
			CultureInfo c = CultureInfo.InvariantCulture;
			return "(" + x.ToString(format, c) + ", " + y.ToString(format, c) + ", " + z.ToString(format, c) + ")";
		}
	}
}
