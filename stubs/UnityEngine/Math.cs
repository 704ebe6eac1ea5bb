// Stand-in for the Unity engine: vectors, colours, Rect, Mathf, Random.

namespace UnityEngine;

public struct Vector2 {
	public float x, y;
	public Vector2(float x, float y) { this.x = x; this.y = y; }
	public static Vector2 zero => new();
	public static bool operator ==(Vector2 a, Vector2 b) => (Vector3)a == (Vector3)b;
	public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
	public static implicit operator Vector3(Vector2 v) => new(v.x, v.y, 0);
	public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
	public override string ToString() => FormattableString.Invariant($"({x:F1}, {y:F1})");
}

public struct Vector3 {
	public float x, y, z;
	public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
	/// <summary>
	/// Any index but 0 or 1 gives z here; Unity throws for indexes outside 0 to 2.
	/// </summary>
	public float this[int i] => i == 0 ? x : i == 1 ? y : z;
	public static Vector3 zero => new();
	public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
	public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
	public static bool operator ==(Vector3 a, Vector3 b) { var d = a - b; return d.x * d.x + d.y * d.y + d.z * d.z < 1e-10f; }
	public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
	public override string ToString() => FormattableString.Invariant($"({x:F1}, {y:F1}, {z:F1})");
}

public struct Color {
	public float r, g, b, a;
	public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
	public static Color white => new(1, 1, 1);
	public static Color black => new(0, 0, 0);
	public static Color gray => new(.5f, .5f, .5f);
	public static Color green => new(0, 1, 0);
	public static Color operator *(Color x, Color y) => new(x.r * y.r, x.g * y.g, x.b * y.b, x.a * y.a);
	public static Color operator *(Color x, float f) => new(x.r * f, x.g * f, x.b * f, x.a * f);
}

public struct Rect {
	public float x, y, width, height;
	public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
}

public static class Mathf {
	public static float Floor(float f) => MathF.Floor(f);
	public static float MoveTowards(float c, float t, float d) => MathF.Abs(t - c) <= d ? t : c + MathF.Sign(t - c) * d;
	public static float PingPong(float t, float l) => l - MathF.Abs(t - MathF.Floor(t / (l * 2)) * l * 2 - l);
}

public static class Random {
	static readonly System.Random r = new();
	/// <summary>
	/// Never 1 here, as NextDouble excludes it; Unity's value can be 1.
	/// </summary>
	public static float value => (float)r.NextDouble();
	public static int Range(int a, int b) => b > a ? r.Next(a, b) : a;
	public static float Range(float a, float b) => a + (b - a) * value;
}
