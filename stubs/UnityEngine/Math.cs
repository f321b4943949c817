// Stand-in for the Unity engine (UnityEngine): plain replacement so the game's scripts run without the engine.
// Math types: Vector2, Vector3, Quaternion, Mathf, Random, Color, Color32, Rect, Bounds.
using System;
using System.Globalization;

namespace UnityEngine;

public struct Vector2 {
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
    public static Vector2 zero => new Vector2(0, 0);
    public static Vector2 one => new Vector2(1, 1);
    public static Vector2 Scale(Vector2 a, Vector2 b) => new Vector2(a.x * b.x, a.y * b.y);
    public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
    public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
}

public struct Vector3 {
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 zero => new Vector3(0, 0, 0);
    public static Vector3 one => new Vector3(1, 1, 1);
    public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
    public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
    public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);
    public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
    public override bool Equals(object o) => o is Vector3 v && x == v.x && y == v.y && z == v.z;
    public override int GetHashCode() => (x, y, z).GetHashCode();
    public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
}

public struct Quaternion {
    public float x, y, z, w;
    public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    public static Quaternion identity => new Quaternion(0, 0, 0, 1);
    bool IsIdentity => x == 0 && y == 0 && z == 0;
    public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.IsIdentity ? 1 : q.w);
    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
        a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
    // Rotates v (the rotation matrix of a unit quaternion).
    public static Vector3 operator *(Quaternion q, Vector3 v) {
        if (q.IsIdentity) return v;
        float xx = q.x * q.x * 2, yy = q.y * q.y * 2, zz = q.z * q.z * 2, xy = q.x * q.y * 2, xz = q.x * q.z * 2, yz = q.y * q.z * 2;
        float wx = q.w * q.x * 2, wy = q.w * q.y * 2, wz = q.w * q.z * 2;
        return new Vector3((1 - yy - zz) * v.x + (xy - wz) * v.y + (xz + wy) * v.z,
                           (xy + wz) * v.x + (1 - xx - zz) * v.y + (yz - wx) * v.z,
                           (xz - wy) * v.x + (yz + wx) * v.y + (1 - xx - yy) * v.z);
    }
}

public static class Mathf {
    public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
    public static float InverseLerp(float a, float b, float v) => a != b ? Clamp01((v - a) / (b - a)) : 0f;
    public static float Clamp01(float v) => Clamp(v, 0, 1);
    public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
    public static int Min(int a, int b) => Math.Min(a, b);
}

// Int Range excludes max; float Range includes it. InitState seeds the sequence.
public static class Random {
    static System.Random r = new System.Random();
    public static void InitState(int seed) { r = new System.Random(seed); }
    internal static void Unseed() { r = new System.Random(); }
    public static int Range(int min, int max) => max > min ? r.Next(min, max) : min;
    public static float Range(float min, float max) => min + (float)(r.Next(0x1000001) / (double)0x1000000) * (max - min);
    public static float value => Range(0f, 1f);
}

public struct Color {
    public float r, g, b, a;
    public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
}

public struct Color32 {
    public byte r, g, b, a;
    public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
}

public struct Rect {
    public float width, height;
    /// <summary>
    /// x and y are dropped in this stub, so a Rect keeps only its size; Unity's Rect stores them as
    /// its position.
    /// </summary>
    public Rect(float x, float y, float width, float height) { this.width = width; this.height = height; }
    public Vector2 size => new Vector2(width, height);
}

public struct Bounds {
    public Vector3 size;
    /// <summary>
    /// Unity's Bounds constructor takes a center and a size; this stub has only the size and no
    /// center.
    /// </summary>
    public Bounds(Vector3 size) { this.size = size; }
}
