// Stand-in for the Unity engine: vectors, rotations, colours and the small static helpers that the
// scripts call, with rotations done by System.Numerics.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using N = System.Numerics;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero => new(0, 0, 0);
        public static Vector3 one => new(1, 1, 1);
        public static Vector3 up => new(0, 1, 0);
        public static Vector3 down => new(0, -1, 0);
        public static Vector3 left => new(-1, 0, 0);
        public static Vector3 right => new(1, 0, 0);
        public static Vector3 forward => new(0, 0, 1);

        /// <summary>
        /// Any index other than 0 or 1 gives z here, where Unity throws for an index outside 0 to
        /// 2.
        /// </summary>
        public float this[int index] => index == 0 ? x : index == 1 ? y : z;
        public float magnitude => MathF.Sqrt(Dot(this, this));
        public Vector3 normalized => this * (1 / magnitude);
        public void Scale(Vector3 scale) { x *= scale.x; y *= scale.y; z *= scale.z; }

        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
        public override string ToString() => FormattableString.Invariant($"({x:F2}, {y:F2}, {z:F2})");

        internal N.Vector3 N => new(x, y, z);
    }

    public struct Quaternion
    {
        N.Quaternion q;

        Quaternion(N.Quaternion q) { this.q = q; }

        public static Quaternion identity => new(N.Quaternion.Identity);
        public static Quaternion Euler(Vector3 euler) => new(N.Quaternion.CreateFromYawPitchRoll(euler.y * Mathf.Deg2Rad, euler.x * Mathf.Deg2Rad, euler.z * Mathf.Deg2Rad));
        public static Quaternion AngleAxis(float angle, Vector3 axis) => new(N.Quaternion.CreateFromAxisAngle(N.Vector3.Normalize(axis.N), angle * Mathf.Deg2Rad));
        public static Quaternion Inverse(Quaternion rotation) => new(N.Quaternion.Inverse(rotation.q));
        public static Quaternion operator *(Quaternion a, Quaternion b) => new(a.q * b.q);

        public static Vector3 operator *(Quaternion rotation, Vector3 point)
        {
            var v = N.Vector3.Transform(point.N, rotation.q);
            return new Vector3(v.X, v.Y, v.Z);
        }

        // Unity's order: Z first, then X, then Y.
        public Vector3 eulerAngles
        {
            get
            {
                Vector3 f = this * Vector3.forward, u = this * Vector3.up, r = this * Vector3.right;
                return new Vector3(Degrees(MathF.Asin(Math.Clamp(-f.y, -1, 1))), Degrees(MathF.Atan2(f.x, f.z)), Degrees(MathF.Atan2(r.y, u.y)));
            }
        }

        static float Degrees(float radians) => (radians * Mathf.Rad2Deg + 360) % 360;
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color blue => new(0, 0, 1);
        public static Color white => new(1, 1, 1);
        public override string ToString() => FormattableString.Invariant($"RGBA({r:F2}, {g:F2}, {b:F2}, {a:F2})");
    }

    public enum Space { World, Self }

    public static class Mathf
    {
        public const float Deg2Rad = MathF.PI / 180, Rad2Deg = 180 / MathF.PI;
        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
    }

    public static class Random
    {
        static System.Random draw = new();

        public static void InitState(int seed) => draw = new System.Random(seed);
        public static int Range(int min, int max) => draw.Next(min, max);
        public static float Range(float min, float max) => min + (float)draw.NextDouble() * (max - min);
        public static Quaternion rotation => Quaternion.Euler(new Vector3(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f)));
    }

    public static class PlayerPrefs
    {
        static readonly string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".playerprefs");
        static readonly Dictionary<string, string> prefs = File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1]) : new();

        public static bool HasKey(string key) => prefs.ContainsKey(key);
        public static int GetInt(string key) => int.TryParse(GetString(key), out int value) ? value : 0;
        public static string GetString(string key) => prefs.GetValueOrDefault(key, "");
        public static void SetInt(string key, int value) => SetString(key, value.ToString());
        /// <summary>
        /// Each set here rewrites the whole tab-separated file at once, unlike Unity, which keeps
        /// changes in memory until they are saved or the app quits.
        /// </summary>
        public static void SetString(string key, string value) { prefs[key] = value; Save(); }
        public static void DeleteAll() { prefs.Clear(); Save(); }
        static void Save() => File.WriteAllLines(file, prefs.Select(p => p.Key + "\t" + p.Value));
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> prefabs = new();

        // The host registers a prefab under its name; it leaves the scene.
        public static void Add(GameObject prefab)
        {
            Engine.roots.Remove(prefab.transform);
            prefabs[prefab.name] = prefab;
        }

        /// <summary>
        /// The type argument is ignored, and an unregistered path throws KeyNotFoundException where
        /// Unity returns null.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance) => prefabs[path];
    }

    public static class Handheld
    {
        /// <summary>
        /// This prints a line instead of vibrating the device as Unity does.
        /// </summary>
        public static void Vibrate() => Console.WriteLine("vibrate");
    }

    public static class Gizmos
    {
        public static Color color = Color.white;
        /// <summary>
        /// This prints a line instead of drawing in the Scene view.
        /// </summary>
        public static void DrawWireSphere(Vector3 center, float radius) => Console.WriteLine(FormattableString.Invariant($"gizmo: wire sphere at {center}, radius {radius}, colour {color}"));
    }

    public struct Resolution
    {
        public int width, height;
    }

    public static class Screen
    {
        /// <summary>
        /// This is a fixed field that the host may overwrite, while in Unity it is read-only and
        /// reports the display.
        /// </summary>
        public static Resolution currentResolution = new() { width = 1080, height = 1920 };
    }

    public static class Input
    {
        public static Vector3 mousePosition;
        internal static bool down;

        public static bool GetMouseButtonDown(int button) => down && button == 0;

        // The host touches the screen at a pixel for the next frame.
        public static void Touch(Vector3 pixel)
        {
            mousePosition = pixel;
            down = true;
        }
    }
}
