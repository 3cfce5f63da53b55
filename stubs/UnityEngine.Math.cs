// Stand-in for the Unity engine's math types (UnityEngine): vectors, rotations (Unity's Z, X, Y order) and Mathf.
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0f, 0f, 0f);
        public static Vector3 one => new Vector3(1f, 1f, 1f);

        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;

        public void Normalize() => this = normalized;

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);
        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    /// <summary>
    /// Unity's Quaternion is a public struct of float fields; here it is internal and holds
    /// doubles, so the game's scripts can't name it.
    /// </summary>
    internal struct Quaternion
    {
        internal double x, y, z, w;

        internal Quaternion(double x, double y, double z, double w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        internal static Quaternion identity => new Quaternion(0, 0, 0, 1);

        // Z first, then X, then Y, as Unity turns Euler angles.
        internal static Quaternion Euler(Vector3 e)
        {
            Quaternion Axis(double degrees, int axis)
            {
                var half = degrees * Math.PI / 360.0;
                var s = Math.Sin(half);
                return new Quaternion(axis == 0 ? s : 0, axis == 1 ? s : 0, axis == 2 ? s : 0, Math.Cos(half));
            }
            return Axis(e.y, 1) * Axis(e.x, 0) * Axis(e.z, 2);
        }

        internal Vector3 eulerAngles
        {
            get
            {
                double Degrees(double radians) => (radians * 180.0 / Math.PI % 360.0 + 360.0) % 360.0;
                var ex = Math.Asin(Math.Clamp(2 * (w * x - y * z), -1.0, 1.0));
                var ey = Math.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y));
                var ez = Math.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z));
                return new Vector3((float)Degrees(ex), (float)Degrees(ey), (float)Degrees(ez));
            }
        }

        internal static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var tx = 2 * (q.y * v.z - q.z * v.y);
            var ty = 2 * (q.z * v.x - q.x * v.z);
            var tz = 2 * (q.x * v.y - q.y * v.x);
            return new Vector3(
                (float)(v.x + q.w * tx + q.y * tz - q.z * ty),
                (float)(v.y + q.w * ty + q.z * tx - q.x * tz),
                (float)(v.z + q.w * tz + q.x * ty - q.y * tx));
        }
    }

    public static class Mathf
    {
        /// <summary>
        /// Clamp01 is internal here, while Unity's Mathf.Clamp01 is public to scripts.
        /// </summary>
        internal static float Clamp01(float value) => Math.Clamp(value, 0f, 1f);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
    }
}
