// Engine stand-in (UnityEngine): not Unity; plain value types (vectors, Euler-angle rotation, colour).
#pragma warning disable 660, 661
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static Vector2 zero => default;

    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y) : this(x, y, 0) { }
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero => default;
        public static Vector3 one => new Vector3(1, 1, 1);
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
        public static Vector3 operator /(Vector3 a, float f) => new Vector3(a.x / f, a.y / f, a.z / f);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);

        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

        // A critically damped spring towards target, stopping there instead of overshooting.
        public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime)
        {
            float dt = Time.deltaTime, w = 2f / Math.Max(0.0001f, smoothTime), k = w * dt;
            float e = 1f / (1f + k + 0.48f * k * k + 0.235f * k * k * k);
            Vector3 change = current - target, temp = (currentVelocity + change * w) * dt;
            currentVelocity = (currentVelocity - temp * w) * e;
            Vector3 result = target + (change + temp) * e, a = target - current, b = result - target;
            if (a.x * b.x + a.y * b.y + a.z * b.z > 0)
            {
                currentVelocity = zero;
                return target;
            }
            return result;
        }

        public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
    }

    // Holds Euler angles only.
    public struct Quaternion
    {
        public static Quaternion identity => default;

        Vector3 euler;

        // Read back within 0..360, as a rotation has no turn count.
        public Vector3 eulerAngles
        {
            // Angles come back as stored, only wrapped to 0..360, while Unity rebuilds them from
            // the rotation and may return a different but equivalent triple.
            get => new Vector3(Wrap(euler.x), Wrap(euler.y), Wrap(euler.z));
            set => euler = value;
        }

        static float Wrap(float a) => (a % 360 + 360) % 360;

        public static Quaternion Euler(Vector3 euler) => new Quaternion { eulerAngles = euler };
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color white => new Color(1, 1, 1);

        public static bool operator ==(Color x, Color y) => x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a;
        public static bool operator !=(Color x, Color y) => !(x == y);
    }
}
