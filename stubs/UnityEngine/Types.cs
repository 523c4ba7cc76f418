// Stand-in for the Unity engine: math, bodies, colliders, sound and assets.
// Nothing moves by itself; no rendering, no sound is heard.
using System;
using System.Linq;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 up => new(0, 1, 0);
        public static Vector3 down => new(0, -1, 0);
        public static Vector3 right => new(1, 0, 0);

        public float this[int i] {
            get => i == 0 ? x : i == 1 ? y : z;
            set { if (i == 0) x = value; else if (i == 1) y = value; else z = value; }
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);

        public float magnitude => MathF.Sqrt(Dot(this, this));
        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static Vector3 Cross(Vector3 a, Vector3 b) => new(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        public static float Angle(Vector3 from, Vector3 to) =>
            MathF.Acos(Mathf.Clamp(Dot(from, to) / (from.magnitude * to.magnitude), -1, 1)) * 180 / Mathf.PI;
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp(t, 0, 1);
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion identity => new(0, 0, 0, 1);

        // Turns forward (z) to the given direction with no roll; the scripts always look with Vector3.up.
        public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
        {
            float pitch = MathF.Asin(Mathf.Clamp(-forward.y / forward.magnitude, -1, 1)) / 2, yaw = MathF.Atan2(forward.x, forward.z) / 2;
            return new Quaternion(0, MathF.Sin(yaw), 0, MathF.Cos(yaw)) * new Quaternion(MathF.Sin(pitch), 0, 0, MathF.Cos(pitch));
        }

        public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
        {
            t = Mathf.Clamp(t, 0, 1);
            var q = new Quaternion(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t);
            float n = MathF.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) => new(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
            a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var u = new Vector3(q.x, q.y, q.z);
            var c = Vector3.Cross(u, v);
            return v + (c * q.w + Vector3.Cross(u, c)) * 2;
        }
    }

    public static class Mathf
    {
        public const float PI = MathF.PI;
        public static float Sin(float f) => MathF.Sin(f);
        public static float Abs(float f) => MathF.Abs(f);
        public static float Min(params float[] values) => values.Min();
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; a = 1; }
    }

    public static class Random
    {
        static System.Random random = new();
        /// <summary>
        /// NextDouble stays below 1, so maxInclusive is never returned, unlike Unity's float Range,
        /// which can return it.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);
    }

    public enum ForceMode { VelocityChange }

    /// <summary>
    /// Velocity is only stored: nothing here applies gravity or moves the transform by it, unlike
    /// Unity's Rigidbody. Positions change only when code sets them.
    /// </summary>
    public class Rigidbody : Component
    {
        public Vector3 linearVelocity;
        public Quaternion rotation => transform.rotation;
        public void MoveRotation(Quaternion rot) => transform.rotation = rot;
        public void AddForce(Vector3 force, ForceMode mode) => linearVelocity += force;
    }

    public class Collision
    {
        public Vector3 relativeVelocity;
    }

    // A box at its transform's position and rotation.
    public class Collider : Component
    {
        public Vector3 size = new(1, 1, 1);
    }

    public struct RaycastHit
    {
        public Vector3 normal;
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            bool found = false;
            foreach (var go in GameObject.all) {
                var box = go.GetComponent<Collider>();
                if (box == null || !go.activeSelf) continue;
                var r = box.transform.rotation;
                var back = new Quaternion(-r.x, -r.y, -r.z, r.w);
                Vector3 o = back * (origin - box.transform.position), d = back * direction, normal = default;
                float near = float.MinValue, far = float.MaxValue;
                bool inside = true;
                for (int i = 0; i < 3; i++) {
                    float h = box.size[i] / 2;
                    inside &= Mathf.Abs(o[i]) <= h;
                    if (d[i] == 0) {
                        if (Mathf.Abs(o[i]) > h) far = -1;
                        continue;
                    }
                    float t1 = (-h - o[i]) / d[i], t2 = (h - o[i]) / d[i];
                    if (Math.Min(t1, t2) > near) {
                        near = Math.Min(t1, t2);
                        normal = default;
                        normal[i] = -Math.Sign(d[i]);
                    }
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (!inside && near <= far && near >= 0 && near <= maxDistance) {
                    maxDistance = near;
                    hitInfo.normal = r * normal;
                    found = true;
                }
            }
            return found;
        }
    }

    public class AudioSource : Component
    {
        public float pitch = 1, volume = 1;
        /// <summary>
        /// Stays true once Play has been called, whereas in Unity it turns false when the clip
        /// ends.
        /// </summary>
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Console.WriteLine("play " + name);
        }
    }

    public class ParticleSystem : Component { }
    public class Material : Object { public Color color; }
    public class Texture2D : Object { }
    public class ScriptableObject : Object { }

    public class SerializeField : Attribute { }

    public class Header : Attribute
    {
        public Header(string header) { }
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public float fillAmount = 1;
    }
}
