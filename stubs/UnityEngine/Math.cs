// Stands in for Unity's engine: vectors, rotations, colours and the math helpers that the scripts call.
using System;

namespace UnityEngine {

	public struct Vector2 {
		public float x, y;

		public Vector2 (float x, float y) {
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero => new Vector2 (0, 0);

		/// <summary>
		/// Any index other than 0 reads or sets y in this stub, where Unity throws for an index
		/// past 1.
		/// </summary>
		public float this [int i] {
			get { return i == 0 ? x : y; }
			set { if (i == 0) x = value; else y = value; }
		}

		public static Vector2 operator + (Vector2 a, Vector2 b) => new Vector2 (a.x + b.x, a.y + b.y);
		/// <summary>
		/// Compares exactly, where Unity's Vector2 equality counts vectors within a small tolerance
		/// of each other as equal.
		/// </summary>
		public static bool operator == (Vector2 a, Vector2 b) => a.x == b.x && a.y == b.y;
		public static bool operator != (Vector2 a, Vector2 b) => !(a == b);
		public static implicit operator Vector2 (Vector3 v) => new Vector2 (v.x, v.y);
		public override bool Equals (object o) => o is Vector2 v && v == this;
		public override int GetHashCode () => HashCode.Combine (x, y);

		public static Vector2 Lerp (Vector2 a, Vector2 b, float t) => new Vector2 (Mathf.Lerp (a.x, b.x, t), Mathf.Lerp (a.y, b.y, t));
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero => new Vector3 (0, 0, 0);

		/// <summary>
		/// Any index other than 0 or 1 gives z in this stub, where Unity throws for an index past
		/// 2.
		/// </summary>
		public float this [int i] => i == 0 ? x : i == 1 ? y : z;
		public float magnitude => MathF.Sqrt (x * x + y * y + z * z);
		public Vector3 normalized => magnitude > 1e-6f ? this / magnitude : zero;

		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator * (Vector3 a, float d) => new Vector3 (a.x * d, a.y * d, a.z * d);
		public static Vector3 operator * (float d, Vector3 a) => a * d;
		public static Vector3 operator / (Vector3 a, float d) => new Vector3 (a.x / d, a.y / d, a.z / d);
		public override string ToString () => $"({x:0.00}, {y:0.00}, {z:0.00})";

		public static Vector3 Scale (Vector3 a, Vector3 b) => new Vector3 (a.x * b.x, a.y * b.y, a.z * b.z);
		public static float Distance (Vector3 a, Vector3 b) => (a - b).magnitude;
		public static Vector3 Lerp (Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01 (t);

		public static Vector3 SmoothDamp (Vector3 current, Vector3 target, ref Vector3 velocity, float smoothTime) {
			return new Vector3 (Mathf.SmoothDamp (current.x, target.x, ref velocity.x, smoothTime), Mathf.SmoothDamp (current.y, target.y, ref velocity.y, smoothTime), Mathf.SmoothDamp (current.z, target.z, ref velocity.z, smoothTime));
		}
	}

	//Unity's order: Z, then X, then Y, in degrees
	public struct Quaternion {
		public float x, y, z, w;

		public Quaternion (float x, float y, float z, float w) {
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity => new Quaternion (0, 0, 0, 1);

		public static Quaternion operator * (Quaternion a, Quaternion b) {
			return new Quaternion (a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x, a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator * (Quaternion q, Vector3 v) {
			var p = q * new Quaternion (v.x, v.y, v.z, 0) * Inverse (q);
			return new Vector3 (p.x, p.y, p.z);
		}

		public static Quaternion Inverse (Quaternion q) => new Quaternion (-q.x, -q.y, -q.z, q.w);

		public static Quaternion Euler (float x, float y, float z) {
			float h = Mathf.Deg2Rad * 0.5f;
			var qx = new Quaternion (MathF.Sin (x * h), 0, 0, MathF.Cos (x * h));
			var qy = new Quaternion (0, MathF.Sin (y * h), 0, MathF.Cos (y * h));
			var qz = new Quaternion (0, 0, MathF.Sin (z * h), MathF.Cos (z * h));
			return qy * qx * qz;
		}

		public static Quaternion Euler (Vector3 e) => Euler (e.x, e.y, e.z);

		public Vector3 eulerAngles {
			get {
				var f = this * new Vector3 (0, 0, 1);
				var r = this * new Vector3 (1, 0, 0);
				var u = this * new Vector3 (0, 1, 0);
				return new Vector3 (Deg (MathF.Asin (Mathf.Clamp (-f.y, -1, 1))), Deg (MathF.Atan2 (f.x, f.z)), Deg (MathF.Atan2 (r.y, u.y)));
			}
		}

		static float Deg (float rad) => (rad * Mathf.Rad2Deg + 360) % 360;

		public static Quaternion Lerp (Quaternion a, Quaternion b, float t) {
			t = Mathf.Clamp01 (t);
			float s = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0 ? -t : t;
			var q = new Quaternion (a.x + (b.x * s - a.x * t), a.y + (b.y * s - a.y * t), a.z + (b.z * s - a.z * t), a.w + (b.w * s - a.w * t));
			float n = MathF.Sqrt (q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			return new Quaternion (q.x / n, q.y / n, q.z / n, q.w / n);
		}
	}

	public struct Color {
		public float r, g, b, a;

		public Color (float r, float g, float b, float a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public static class Mathf {
		public const float Deg2Rad = MathF.PI / 180;
		public const float Rad2Deg = 180 / MathF.PI;

		public static float Lerp (float a, float b, float t) => a + (b - a) * Clamp01 (t);
		public static float Clamp (float v, float min, float max) => v < min ? min : v > max ? max : v;
		public static float Clamp01 (float v) => Clamp (v, 0, 1);
		public static float Sign (float f) => f >= 0 ? 1 : -1;
		public static float Abs (float f) => MathF.Abs (f);
		public static float Pow (float f, float p) => MathF.Pow (f, p);
		public static int RoundToInt (float f) => (int)MathF.Round (f);

		//A critically damped spring, as Unity's
		public static float SmoothDamp (float current, float target, ref float velocity, float smoothTime) {
			// Unlike Unity's SmoothDamp, this one takes no maxSpeed, puts no lower limit on
			// smoothTime and does not stop the value from overshooting the target.
			float omega = 2 / smoothTime;
			float k = omega * Time.deltaTime;
			float exp = 1 / (1 + k + 0.48f * k * k + 0.235f * k * k * k);
			float change = current - target;
			float temp = (velocity + omega * change) * Time.deltaTime;
			velocity = (velocity - omega * temp) * exp;
			return target + (change + temp) * exp;
		}

		//Gradient noise in 0..1, one gradient a lattice point
		public static float PerlinNoise (float x, float y) {
			int xi = (int)MathF.Floor (x), yi = (int)MathF.Floor (y);
			float xf = x - xi, yf = y - yi;
			float G (int i, int j) {
				uint h = (uint)((xi + i) * 73856093 ^ (yi + j) * 19349663) * 2654435761u >> 16;
				float a = h * (MathF.PI * 2 / 65536);
				return MathF.Cos (a) * (xf - i) + MathF.Sin (a) * (yf - j);
			}
			float u = xf * xf * xf * (xf * (xf * 6 - 15) + 10), v = yf * yf * yf * (yf * (yf * 6 - 15) + 10);
			return Clamp01 (0.5f + Lerp (Lerp (G (0, 0), G (1, 0), u), Lerp (G (0, 1), G (1, 1), u), v));
		}
	}

	public static class Random {
		static System.Random rng = new System.Random ();

		public static void InitState (int seed) {
			rng = new System.Random (seed);
		}

		public static float value => Range (0f, 1f);
		public static int Range (int min, int max) => max > min ? rng.Next (min, max) : min;
		public static float Range (float min, float max) => min + (max - min) * (float)(rng.Next (0, (1 << 24) + 1) / (double)(1 << 24));
	}
}
