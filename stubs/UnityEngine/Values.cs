// Stand-in for the Unity engine, which is not rebuilt: the values and maths the scripts call.
namespace UnityEngine
{
    /// <summary>
    /// A point or direction.
    /// </summary>
    public record struct Vector3(float x, float y, float z)
    {
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);

        // Too short a vector has no direction and gives zero.
        public Vector3 normalized
        {
            get
            {
                float length = System.MathF.Sqrt(x * x + y * y + z * z);
                return length > 1e-5f ? this * (1 / length) : zero;
            }
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;

        // As Unity prints it; a record would also print normalized, endlessly.
        public override string ToString() => $"({x}, {y}, {z})";

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);
    }

    /// <summary>
    /// A rotation, kept as its Euler angles: the game only turns about z.
    /// </summary>
    public record struct Quaternion(Vector3 eulerAngles)
    {
        public static Quaternion identity => new Quaternion();

        public static Quaternion Euler(float x, float y, float z) => new Quaternion(new Vector3(x, y, z));
    }

    /// <summary>
    /// A colour with alpha, each channel from 0 to 1.
    /// </summary>
    public record struct Color(float r, float g, float b, float a)
    {
        public static Color Lerp(Color a, Color b, float t) => new Color(Mathf.Lerp(a.r, b.r, t), Mathf.Lerp(a.g, b.g, t), Mathf.Lerp(a.b, b.b, t), Mathf.Lerp(a.a, b.a, t));
    }

    /// <summary>
    /// Float maths.
    /// </summary>
    public static class Mathf
    {
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);

        internal static float Clamp01(float t) => t < 0 ? 0 : t > 1 ? 1 : t;
    }

    /// <summary>
    /// The length of the frame being run.
    /// </summary>
    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    /// <summary>
    /// Random numbers: ints leave out max, floats may reach it.
    /// </summary>
    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static int Range(int min, int max) => random.Next(min, max);

        public static float Range(float min, float max) => min + (max - min) * random.Next((1 << 24) + 1) / (1 << 24);
    }
}
