// Stand-in for the Unity engine: its value types, Mathf, Random and Debug, and the components that a user's
// prefab carries. The renderer isn't rebuilt: nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Every Vector3 is only stored and added or subtracted, with no scaling, length or
    /// normalising, unlike Unity's, which also offers those.
    /// </summary>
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

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color operator +(Color x, Color y) => new Color(x.r + y.r, x.g + y.g, x.b + y.b, x.a + y.a);

        public static Color operator -(Color x, Color y) => new Color(x.r - y.r, x.g - y.g, x.b - y.b, x.a - y.a);
    }

    public static class Mathf
    {
        public static float Abs(float f) => System.Math.Abs(f);

        public static int Abs(int value) => System.Math.Abs(value);

        public static float Floor(float f) => (float)System.Math.Floor(f);
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    public static class Debug
    {
        public static void Log(object message) => System.Console.WriteLine(message);
    }

    public class Animator : Component
    {
        /// <summary>
        /// SetBool only records the value: nothing reads it, and a name that was never defined is
        /// accepted silently, unlike Unity's Animator, which logs that the parameter does not
        /// exist.
        /// </summary>
        Dictionary<string, bool> parameters;

        public void SetBool(string name, bool value) => (parameters ??= new Dictionary<string, bool>())[name] = value;
    }

    public class SpriteRenderer : Component
    {
        public Color color = new Color(1, 1, 1, 1);
    }

    public class TextMesh : Component
    {
        public string text;
        public Color color = new Color(1, 1, 1, 1);
    }
}
