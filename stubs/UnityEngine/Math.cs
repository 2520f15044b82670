// Stand-in for the Unity engine's math types: degrees, Y up, Euler angles applied Z, then X, then Y.
// Only the members that src/ calls, and what they need, are here.
using System;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;

		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
		public static Vector3 right { get { return new Vector3(1, 0, 0); } }

		/// <summary>
		/// Any index other than 0 or 1 reads z here; Unity throws for an index outside 0 to 2.
		/// </summary>
		internal float this[int index] { get { return index == 0 ? x : index == 1 ? y : z; } }

		public float magnitude { get { return (float)Math.Sqrt(Dot(this, this)); } }
		public Vector3 normalized { get { float length = magnitude; return length > 1e-5f ? this / length : new Vector3(); } }

		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator * (Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator / (Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }

		public static float Dot (Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
		public static float Distance (Vector3 a, Vector3 b) { return (a - b).magnitude; }

		internal static Vector3 Cross (Vector3 a, Vector3 b)
		{
			return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}

		public static float Angle (Vector3 from, Vector3 to)
		{
			float lengths = from.magnitude * to.magnitude;
			if (lengths < 1e-10f)
				return 0;
			return (float)(Math.Acos(Math.Clamp(Dot(from, to) / lengths, -1f, 1f)) * 180 / Math.PI);
		}

		// Turns the direction and blends the length; parallel or zero vectors are blended linearly.
		public static Vector3 Slerp (Vector3 a, Vector3 b, float t)
		{
			t = Math.Clamp(t, 0f, 1f);
			Vector3 axis = Cross(a, b);
			float length = Mathf.Lerp(a.magnitude, b.magnitude, t);
			if (axis.magnitude < 1e-6f)
				return a + (b - a) * t;
			return Quaternion.AngleAxis(Angle(a, b) * t, axis) * a.normalized * length;
		}

		public override string ToString () { return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z); }
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion (float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

		internal static Quaternion AngleAxis (float angle, Vector3 axis)
		{
			Vector3 unit = axis.normalized;
			double half = angle * Math.PI / 360;
			float sin = (float)Math.Sin(half);
			return new Quaternion(unit.x * sin, unit.y * sin, unit.z * sin, (float)Math.Cos(half));
		}

		public static Quaternion Euler (Vector3 euler)
		{
			return AngleAxis(euler.y, Vector3.up) * AngleAxis(euler.x, Vector3.right) * AngleAxis(euler.z, Vector3.forward);
		}

		public Vector3 eulerAngles
		{
			get
			{
				Vector3 forward = this * Vector3.forward, up = this * Vector3.up, right = this * Vector3.right;
				double pitch = Math.Asin(Math.Clamp(-forward.y, -1f, 1f));
				double yaw = Math.Atan2(forward.x, forward.z), roll = Math.Atan2(right.y, up.y);
				if (Math.Cos(pitch) < 1e-4)
				{
					yaw = Math.Atan2(-right.z, right.x);
					roll = 0;
				}
				return new Vector3(Degrees(pitch), Degrees(yaw), Degrees(roll));
			}
		}

		private static float Degrees (double radians)
		{
			return ((float)(radians * 180 / Math.PI) % 360 + 360) % 360;
		}

		public static Quaternion LookRotation (Vector3 forward)
		{
			if (forward.magnitude < 1e-5f)
				return identity;
			Vector3 unit = forward.normalized;
			double pitch = Math.Asin(Math.Clamp(-unit.y, -1f, 1f)), yaw = Math.Atan2(unit.x, unit.z);
			return Euler(new Vector3((float)(pitch * 180 / Math.PI), (float)(yaw * 180 / Math.PI), 0));
		}

		public static Quaternion Slerp (Quaternion a, Quaternion b, float t)
		{
			t = Math.Clamp(t, 0f, 1f);
			float dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
			if (dot < 0)
			{
				b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
				dot = -dot;
			}
			double wa = 1 - t, wb = t;
			if (dot < 0.9995f)
			{
				double angle = Math.Acos(dot), sin = Math.Sin(angle);
				wa = Math.Sin((1 - t) * angle) / sin;
				wb = Math.Sin(t * angle) / sin;
			}
			Quaternion q = new Quaternion((float)(wa * a.x + wb * b.x), (float)(wa * a.y + wb * b.y), (float)(wa * a.z + wb * b.z), (float)(wa * a.w + wb * b.w));
			float length = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			return new Quaternion(q.x / length, q.y / length, q.z / length, q.w / length);
		}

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

	public static class Mathf
	{
		public static float Lerp (float a, float b, float t) { return a + (b - a) * Math.Clamp(t, 0f, 1f); }
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color (float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static Color red { get { return new Color(1, 0, 0); } }
		public static Color yellow { get { return new Color(1, 0.92f, 0.016f); } }
		public static Color green { get { return new Color(0, 1, 0); } }
	}
}
