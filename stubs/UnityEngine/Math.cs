// Stand-in for the Unity engine's maths (Vector3, Quaternion, Mathf, Random): a plain replacement,
// not the engine. Angles are in degrees; Euler turns round z, then x, then y.
using System;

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

        public static Vector3 up => new Vector3(0, 1, 0);

        public static Vector3 forward => new Vector3(0, 0, 1);

        internal float sqrMagnitude => x * x + y * y + z * z;

        internal Vector3 normalized => sqrMagnitude > 0 ? this * (1 / MathF.Sqrt(sqrMagnitude)) : this;

        public static float Distance(Vector3 a, Vector3 b) => MathF.Sqrt((a - b).sqrMagnitude);

        internal static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;

        internal static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        internal static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            var half = angle * MathF.PI / 360;
            var unit = axis.normalized * MathF.Sin(half);
            return new Quaternion(unit.x, unit.y, unit.z, MathF.Cos(half));
        }

        internal static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        public static Quaternion Euler(float x, float y, float z) => AngleAxis(y, Vector3.up) * AngleAxis(x, new Vector3(1, 0, 0)) * AngleAxis(z, Vector3.forward);

        // Looks along forward with the world's up kept up.
        public static Quaternion LookRotation(Vector3 forward)
        {
            if (forward.sqrMagnitude == 0)
                return identity;
            var unit = forward.normalized;
            return Euler(-MathF.Asin(unit.y) * 180 / MathF.PI, MathF.Atan2(unit.x, unit.z) * 180 / MathF.PI, 0);
        }

        public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
        {
            var cosine = Math.Clamp(Vector3.Dot(fromDirection.normalized, toDirection.normalized), -1, 1);
            // For opposite directions the cross product is zero, so this stub gives an
            // all-but-zero quaternion, where Unity turns half round some perpendicular axis.
            return AngleAxis(MathF.Acos(cosine) * 180 / MathF.PI, Vector3.Cross(fromDirection, toDirection));
        }

        public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
        {
            t = Math.Clamp(t, 0, 1);
            var cosine = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
            if (cosine < 0)
            {
                cosine = -cosine;
                b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
            }
            float weightA = 1 - t, weightB = t;
            if (cosine < 0.9995f)
            {
                var angle = MathF.Acos(cosine);
                weightA = MathF.Sin((1 - t) * angle) / MathF.Sin(angle);
                weightB = MathF.Sin(t * angle) / MathF.Sin(angle);
            }
            var q = new Quaternion(a.x * weightA + b.x * weightB, a.y * weightA + b.y * weightB, a.z * weightA + b.z * weightB, a.w * weightA + b.w * weightB);
            var length = MathF.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return new Quaternion(q.x / length, q.y / length, q.z / length, q.w / length);
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var axis = new Vector3(q.x, q.y, q.z);
            var twice = Vector3.Cross(axis, v) * 2;
            return v + twice * q.w + Vector3.Cross(axis, twice);
        }
    }

    public static class Mathf
    {
        public const float Infinity = float.PositiveInfinity;

        public static float Sin(float f) => MathF.Sin(f);

        public static float Cos(float f) => MathF.Cos(f);

        // Critically damped smoothing toward target over Time.deltaTime, never overshooting it.
        public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime)
        {
            var omega = 2 / Math.Max(0.0001f, smoothTime);
            var x = omega * Time.deltaTime;
            var decay = 1 / (1 + x + 0.48f * x * x + 0.235f * x * x * x);
            var change = current - target;
            var temp = (currentVelocity + omega * change) * Time.deltaTime;
            currentVelocity = (currentVelocity - omega * temp) * decay;
            var output = target + (change + temp) * decay;
            if (target - current > 0 == output > target)
            {
                output = target;
                currentVelocity = 0;
            }
            return output;
        }
    }

    public static class Random
    {
        static System.Random generator = new System.Random(0);

        /// <summary>
        /// Reseeds System.Random, so the sequence after a given seed differs from the one Unity's
        /// generator gives.
        /// </summary>
        public static int seed { set => generator = new System.Random(value); }

        // The max is left out.
        public static int Range(int min, int max) => generator.Next(min, max);

        /// <summary>
        /// Never returns max, since NextDouble stays below 1; Unity's float Range can return max
        /// itself.
        /// </summary>
        public static float Range(float min, float max) => min + (max - min) * (float)generator.NextDouble();

        public static float value => (float)generator.NextDouble();

        public static Vector3 onUnitSphere
        {
            get
            {
                var z = Range(-1f, 1f);
                var angle = Range(0f, 2 * MathF.PI);
                var across = MathF.Sqrt(1 - z * z);
                return new Vector3(across * MathF.Cos(angle), across * MathF.Sin(angle), z);
            }
        }
    }
}
