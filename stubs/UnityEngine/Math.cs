// Stand-in for the game engine's scripting API (UnityEngine), not the engine itself: vectors,
// quaternions (Euler angles in Z, X, Y order), colours, bounds, Mathf and a seedable Random.
using System;

namespace UnityEngine
{
  public struct Vector3
  {
    public float x, y, z;

    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

    public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
    public static Vector3 one { get { return new Vector3(1, 1, 1); } }
    public static Vector3 up { get { return new Vector3(0, 1, 0); } }
    public static Vector3 down { get { return new Vector3(0, -1, 0); } }
    public static Vector3 forward { get { return new Vector3(0, 0, 1); } }

    public float sqrMagnitude { get { return x * x + y * y + z * z; } }
    public float magnitude { get { return (float)Math.Sqrt(sqrMagnitude); } }
    public Vector3 normalized
    {
      get { float m = magnitude; return m > 1E-05f ? this / m : zero; }
    }

    public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
    public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
    public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
    public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
    public static Vector3 operator *(float d, Vector3 a) { return a * d; }
    public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
    public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 1E-10f; }
    public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
    public override bool Equals(object o) { return o is Vector3 v && this == v; }
    public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2; }
    public override string ToString() { return string.Format("({0:F2}, {1:F2}, {2:F2})", x, y, z); }

    public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
    public static Vector3 Cross(Vector3 a, Vector3 b)
    {
      return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    }
    public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
    public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }

    public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
    {
      Vector3 d = target - current;
      float m = d.magnitude;
      return m <= maxDistanceDelta || m == 0f ? target : current + d / m * maxDistanceDelta;
    }
  }

  public struct Quaternion
  {
    public float x, y, z, w;

    public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

    public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

    public static Quaternion operator *(Quaternion a, Quaternion b)
    {
      return new Quaternion(
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
        a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
        a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
        a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
    }

    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
      Vector3 u = new Vector3(q.x, q.y, q.z);
      Vector3 t = 2f * Vector3.Cross(u, v);
      return v + q.w * t + Vector3.Cross(u, t);
    }

    public static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

    private static Quaternion Axis(Vector3 axis, float degrees)
    {
      float h = degrees * Mathf.Deg2Rad / 2f;
      float s = (float)Math.Sin(h);
      return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(h));
    }

    /// <summary> Rotates about Z, then X, then Y. </summary>
    public static Quaternion Euler(Vector3 e)
    {
      return Axis(Vector3.up, e.y) * Axis(new Vector3(1, 0, 0), e.x) * Axis(Vector3.forward, e.z);
    }

    public static Quaternion Euler(float x, float y, float z) { return Euler(new Vector3(x, y, z)); }

    public Vector3 eulerAngles
    {
      get
      {
        // Rows of the rotation matrix R = Ry * Rx * Rz.
        float m02 = 2f * (x * z + w * y), m12 = 2f * (y * z - w * x), m22 = 1f - 2f * (x * x + y * y);
        float m10 = 2f * (x * y + w * z), m11 = 1f - 2f * (x * x + z * z);
        float ex = (float)Math.Asin(Mathf.Clamp(-m12, -1f, 1f));
        float ey, ez;
        if (Math.Abs(m12) < 0.9999f)
        {
          ey = (float)Math.Atan2(m02, m22);
          ez = (float)Math.Atan2(m10, m11);
        }
        else
        {
          float m00 = 1f - 2f * (y * y + z * z), m20 = 2f * (x * z - w * y);
          ey = (float)Math.Atan2(-m20, m00);
          ez = 0f;
        }
        return new Vector3(Wrap(ex * Mathf.Rad2Deg), Wrap(ey * Mathf.Rad2Deg), Wrap(ez * Mathf.Rad2Deg));
      }
    }

    private static float Wrap(float degrees)
    {
      degrees %= 360f;
      return degrees < 0f ? degrees + 360f : degrees;
    }

    public static Quaternion LookRotation(Vector3 forward) { return LookRotation(forward, Vector3.up); }

    public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
    {
      Vector3 f = forward.normalized;
      if (f == Vector3.zero) return identity;
      Vector3 r = Vector3.Cross(upwards, f).normalized;
      if (r == Vector3.zero) r = new Vector3(1, 0, 0);
      Vector3 u = Vector3.Cross(f, r);
      // Matrix with columns r, u, f to a quaternion.
      float trace = r.x + u.y + f.z;
      Quaternion q;
      if (trace > 0f)
      {
        float s = (float)Math.Sqrt(trace + 1f) * 2f;
        q = new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, 0.25f * s);
      }
      else if (r.x > u.y && r.x > f.z)
      {
        float s = (float)Math.Sqrt(1f + r.x - u.y - f.z) * 2f;
        q = new Quaternion(0.25f * s, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
      }
      else if (u.y > f.z)
      {
        float s = (float)Math.Sqrt(1f + u.y - r.x - f.z) * 2f;
        q = new Quaternion((u.x + r.y) / s, 0.25f * s, (f.y + u.z) / s, (f.x - r.z) / s);
      }
      else
      {
        float s = (float)Math.Sqrt(1f + f.z - r.x - u.y) * 2f;
        q = new Quaternion((f.x + r.z) / s, (f.y + u.z) / s, 0.25f * s, (r.y - u.x) / s);
      }
      return q;
    }

    public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
    {
      t = Mathf.Clamp01(t);
      float dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
      if (dot < 0f) { b = new Quaternion(-b.x, -b.y, -b.z, -b.w); dot = -dot; }
      float wa = 1f - t, wb = t;
      if (dot < 0.9995f)
      {
        float theta = (float)Math.Acos(dot), sin = (float)Math.Sin(theta);
        wa = (float)Math.Sin((1f - t) * theta) / sin;
        wb = (float)Math.Sin(t * theta) / sin;
      }
      Quaternion q = new Quaternion(wa * a.x + wb * b.x, wa * a.y + wb * b.y, wa * a.z + wb * b.z, wa * a.w + wb * b.w);
      float n = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
      return new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
    }
  }

  public struct Color
  {
    public float r, g, b, a;
    public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public static Color white { get { return new Color(1, 1, 1); } }
    public static Color red { get { return new Color(1, 0, 0); } }
    public static Color blue { get { return new Color(0, 0, 1); } }
  }

  public struct Bounds
  {
    public Vector3 center, size;
    public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
  }

  public static class Mathf
  {
    public const float Infinity = float.PositiveInfinity;
    public const float Deg2Rad = (float)(Math.PI / 180.0);
    public const float Rad2Deg = (float)(180.0 / Math.PI);

    public static float Abs(float v) { return Math.Abs(v); }
    public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
    public static float Clamp01(float v) { return Clamp(v, 0f, 1f); }
    public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
  }

  public static class Random
  {
    private static System.Random generator = new System.Random();

    /// <summary>
    /// System.Random stands in for the engine's generator, so a seed given here yields another
    /// sequence than Unity gives for the same seed.
    /// </summary>
    public static void InitState(int seed) { generator = new System.Random(seed); }

    /// <summary> The upper bound is excluded. </summary>
    public static int Range(int min, int max) { return max <= min ? min : generator.Next(min, max); }

    /// <summary> Both bounds are included. </summary>
    public static float Range(float min, float max) { return min + (float)generator.NextDouble() * (max - min); }
  }
}
