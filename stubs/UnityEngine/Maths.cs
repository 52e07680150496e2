// Stand-in for the Unity engine, not the engine: vectors, rotations and maths helpers.
using System;
using Numerics = System.Numerics;

namespace UnityEngine;

public struct Vector2
{
    public float x, y;

    public Vector2(float x, float y)
    {
        this.x = x;
        this.y = y;
    }
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public static Vector3 zero => default;
    public static Vector3 one => new Vector3(1, 1, 1);
    public static Vector3 up => new Vector3(0, 1, 0);
    public static Vector3 forward => new Vector3(0, 0, 1);

    public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
    public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;

    public void Normalize() => this = normalized;

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
    /// <summary>
    /// This compares each component exactly, whereas Unity's == counts vectors less than about 1e-5
    /// apart as equal.
    /// </summary>
    public static bool operator ==(Vector3 a, Vector3 b) => a.x == b.x && a.y == b.y && a.z == b.z;
    public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);

    public override bool Equals(object other) => other is Vector3 v && this == v;
    public override int GetHashCode() => (x, y, z).GetHashCode();

    public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;

    public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp(t, 0, 1);

    public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
    {
        Vector3 gap = target - current;
        float distance = gap.magnitude;
        return distance <= maxDistanceDelta || distance == 0 ? target : current + gap / distance * maxDistanceDelta;
    }

    internal Numerics.Vector3 ToNumerics() => new Numerics.Vector3(x, y, z);
    internal static Vector3 From(Numerics.Vector3 v) => new Vector3(v.X, v.Y, v.Z);
}

/// <summary>
/// A rotation; the maths is System.Numerics', whose Yaw-Pitch-Roll order is Unity's Z, X, Y.
/// </summary>
public struct Quaternion
{
    Numerics.Quaternion value;

    Quaternion(Numerics.Quaternion value) => this.value = value;

    public static Quaternion identity => new Quaternion(Numerics.Quaternion.Identity);

    public static Quaternion Euler(float x, float y, float z) => new Quaternion(Numerics.Quaternion.CreateFromYawPitchRoll(y * Mathf.Deg2Rad, x * Mathf.Deg2Rad, z * Mathf.Deg2Rad));

    public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

    // CreateWorld turns the z axis away from the forward that it is given, so it gets -forward.
    public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
    {
        return new Quaternion(Numerics.Quaternion.CreateFromRotationMatrix(Numerics.Matrix4x4.CreateWorld(default, (Vector3.zero - forward).ToNumerics(), upwards.ToNumerics())));
    }

    public static float Angle(Quaternion a, Quaternion b)
    {
        // Unity's Angle returns exactly 0 when this dot is within 1e-6 of 1, but this stub always
        // takes the arccosine, so near-equal rotations give a small non-zero angle.
        float dot = MathF.Min(MathF.Abs(Numerics.Quaternion.Dot(a.value, b.value)), 1);
        return 2 * MathF.Acos(dot) / Mathf.Deg2Rad;
    }

    public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta)
    {
        float angle = Angle(from, to);
        return angle <= maxDegreesDelta ? to : new Quaternion(Numerics.Quaternion.Slerp(from.value, to.value, maxDegreesDelta / angle));
    }

    public static Vector3 operator *(Quaternion rotation, Vector3 point) => Vector3.From(Numerics.Vector3.Transform(point.ToNumerics(), rotation.value));
}

public static class Mathf
{
    public const float Deg2Rad = MathF.PI / 180;

    public static float Clamp(float value, float min, float max) => MathF.Max(min, MathF.Min(max, value));

    public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0, 1);
}

public static class Random
{
    // From min up to but not including max; min when the range is empty.
    public static int Range(int min, int max) => System.Random.Shared.Next(min, Math.Max(min, max));
}

public struct Color
{
    public float r, g, b, a;

    public static Color red => new Color { r = 1, a = 1 };
    public static Color blue => new Color { b = 1, a = 1 };
}
