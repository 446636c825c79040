// Stand-in for the Unity engine's value types and maths: Vector3, Quaternion, Mathf, Random,
// Color, Rect, Ray and RaycastHit, with the plain real behaviour the game's scripts rely on.
using System;
using System.Globalization;

namespace UnityEngine {
    public struct Vector3 {
        public float x, y, z;

        public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 right => new Vector3(1, 0, 0);

        public float sqrMagnitude => x * x + y * y + z * z;
        public float magnitude => (float)Math.Sqrt(sqrMagnitude);
        public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;

        public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator - (Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator * (Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator * (float d, Vector3 a) => a * d;
        public static Vector3 operator / (Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

        public static bool operator == (Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 1e-10f;
        public static bool operator != (Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals (object o) => o is Vector3 v && this == v;
        public override int GetHashCode () => x.GetHashCode() ^ y.GetHashCode() ^ z.GetHashCode();

        public static float Distance (Vector3 a, Vector3 b) => (a - b).magnitude;
        public static float Dot (Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static Vector3 Cross (Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        public static Vector3 Scale (Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

        public override string ToString () => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
    }

    public struct Quaternion {
        public float x, y, z, w;

        public Quaternion (float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        public static Quaternion operator * (Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator * (Quaternion q, Vector3 v) {
            Vector3 u = new Vector3(q.x, q.y, q.z);
            Vector3 t = Vector3.Cross(u, v) * 2;
            return v + t * q.w + Vector3.Cross(u, t);
        }

        public static Quaternion Inverse (Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        static Quaternion AngleAxis (float degrees, Vector3 axis) {
            double half = degrees * Math.PI / 360;
            float s = (float)Math.Sin(half);
            return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(half));
        }

        // Unity's order: about z, then x, then y.
        public static Quaternion Euler (float x, float y, float z) =>
            AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
        public static Quaternion Euler (Vector3 e) => Euler(e.x, e.y, e.z);

        public static Quaternion LookRotation (Vector3 forward) => LookRotation(forward, Vector3.up);
        public static Quaternion LookRotation (Vector3 forward, Vector3 up) {
            Vector3 f = forward.normalized;
            // A zero forward vector gives identity silently here. Unity also returns identity, but
            // logs that the look rotation viewing vector is zero.
            if (f == Vector3.zero) {
                return identity;
            }
            Vector3 r = Vector3.Cross(up, f).normalized;
            if (r == Vector3.zero) {
                r = Vector3.Cross(Vector3.forward, f).normalized;
            }
            Vector3 u = Vector3.Cross(f, r);
            float trace = r.x + u.y + f.z;
            if (trace > 0) {
                float s = (float)Math.Sqrt(trace + 1) * 2;
                return new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, s / 4);
            }
            if (r.x > u.y && r.x > f.z) {
                float s = (float)Math.Sqrt(1 + r.x - u.y - f.z) * 2;
                return new Quaternion(s / 4, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
            }
            if (u.y > f.z) {
                float s = (float)Math.Sqrt(1 + u.y - r.x - f.z) * 2;
                return new Quaternion((u.x + r.y) / s, s / 4, (f.y + u.z) / s, (f.x - r.z) / s);
            }
            float t = (float)Math.Sqrt(1 + f.z - r.x - u.y) * 2;
            return new Quaternion((f.x + r.z) / t, (f.y + u.z) / t, t / 4, (r.y - u.x) / t);
        }

        public static Quaternion Slerp (Quaternion a, Quaternion b, float t) {
            t = Mathf.Clamp(t, 0, 1);
            double dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
            if (dot < 0) {
                b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
                dot = -dot;
            }
            double wa = 1 - t, wb = t;
            if (dot < 0.9995) {
                double theta = Math.Acos(dot), sin = Math.Sin(theta);
                wa = Math.Sin((1 - t) * theta) / sin;
                wb = Math.Sin(t * theta) / sin;
            }
            Quaternion q = new Quaternion((float)(wa * a.x + wb * b.x), (float)(wa * a.y + wb * b.y), (float)(wa * a.z + wb * b.z), (float)(wa * a.w + wb * b.w));
            float n = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
        }
    }

    public static class Mathf {
        public const float Infinity = float.PositiveInfinity;
        public static float Min (float a, float b) => a < b ? a : b;
        public static float Max (float a, float b) => a > b ? a : b;
        public static float Abs (float f) => Math.Abs(f);
        public static float Floor (float f) => (float)Math.Floor(f);
        public static float Round (float f) => (float)Math.Round(f);
        public static int FloorToInt (float f) => (int)Math.Floor(f);
        public static float Clamp (float v, float min, float max) => v < min ? min : v > max ? max : v;
        public static int Clamp (int v, int min, int max) => v < min ? min : v > max ? max : v;
    }

    public static class Random {
        static System.Random rng = new System.Random();
        /// <summary>
        /// The same seed gives a different sequence here than Unity's own generator, so seeded
        /// values don't match the engine's.
        /// </summary>
        public static void InitState (int seed) { rng = new System.Random(seed); }
        public static int Range (int min, int max) => max <= min ? min : rng.Next(min, max);
        /// <summary>
        /// max is never returned, since NextDouble stays below 1. Unity's float Range includes both
        /// ends.
        /// </summary>
        public static float Range (float min, float max) => min + (float)rng.NextDouble() * (max - min);
    }

    public struct Color {
        public float r, g, b, a;
        public Color (float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public Color (float r, float g, float b) : this(r, g, b, 1) { }
        public static Color white => new Color(1, 1, 1);
        public static Color green => new Color(0, 1, 0);
        public static Color grey => new Color(0.5f, 0.5f, 0.5f);
        public override string ToString () => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F2}, {1:F2}, {2:F2}, {3:F2})", r, g, b, a);
    }

    public struct Rect {
        public float x, y, width, height;
        public Rect (float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public struct Ray {
        public Vector3 origin, direction;
        public Ray (Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit {
        public Collider collider;
        public Vector3 point;
        public float distance;
        public Transform transform => collider == null ? null : collider.transform;
    }
}
