// Stand-in for Unity: vectors, rotations, colours, Mathf and Random.
using Numerics = System.Numerics;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 down => new Vector3(0, -1, 0);
		public static Vector3 right => new Vector3(1, 0, 0);

		public float magnitude => MathF.Sqrt(Dot(this, this));
		public Vector3 normalized => magnitude > 1e-5f ? this * (1 / magnitude) : new Vector3();

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static bool operator ==(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;
		public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
		/// <summary>
		/// Equals uses the approximate == here, unlike Unity, where Equals compares the components
		/// exactly.
		/// </summary>
		public override bool Equals(object other) => other is Vector3 v && v == this;
		/// <summary>
		/// Every vector hashes to 0 in this stub, unlike Unity, which hashes the components.
		/// </summary>
		public override int GetHashCode() => 0;
		public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";

		public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
		internal static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
	}

	public struct Quaternion
	{
		Numerics.Quaternion value;

		public static Quaternion identity => new Quaternion { value = Numerics.Quaternion.Identity };

		public static Quaternion Lerp(Quaternion a, Quaternion b, float t) => new Quaternion { value = Numerics.Quaternion.Lerp(a.value, b.value, Math.Clamp(t, 0, 1)) };

		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			Vector3 z = forward.normalized;
			Vector3 x = Vector3.Cross(upwards, z).normalized;
			Vector3 y = Vector3.Cross(z, x);
			Numerics.Matrix4x4 basis = new Numerics.Matrix4x4(x.x, x.y, x.z, 0, y.x, y.y, y.z, 0, z.x, z.y, z.z, 0, 0, 0, 0, 1);
			return new Quaternion { value = Numerics.Quaternion.CreateFromRotationMatrix(basis) };
		}

		public static Vector3 operator *(Quaternion rotation, Vector3 v)
		{
			Numerics.Vector3 turned = Numerics.Vector3.Transform(new Numerics.Vector3(v.x, v.y, v.z), rotation.value);
			return new Vector3(turned.X, turned.Y, turned.Z);
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			a = 1;
		}

		public static Color magenta => new Color(1, 0, 1);
		public static Color red => new Color(1, 0, 0);
		public static Color cyan => new Color(0, 1, 1);
		public static Color yellow => new Color(1, 0.92f, 0.016f);
	}

	public static class Mathf
	{
		public const float PI = MathF.PI;
		static readonly int[] permutation = Shuffled();

		public static float Abs(float f) => MathF.Abs(f);
		public static float Max(float a, float b) => MathF.Max(a, b);
		public static float Min(float a, float b) => MathF.Min(a, b);
		public static float Sin(float f) => MathF.Sin(f);
		public static float Log10(float f) => MathF.Log10(f);
		public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);

		public static float PerlinNoise(float x, float y)
		{
			int cellX = (int)MathF.Floor(x) & 255, cellY = (int)MathF.Floor(y) & 255;
			x -= MathF.Floor(x);
			y -= MathF.Floor(y);
			float u = Fade(x), v = Fade(y);
			int left = permutation[cellX] + cellY, right = permutation[cellX + 1] + cellY;
			float bottom = Lerp(Gradient(permutation[left], x, y), Gradient(permutation[right], x - 1, y), u);
			float top = Lerp(Gradient(permutation[left + 1], x, y - 1), Gradient(permutation[right + 1], x - 1, y - 1), u);
			return Math.Clamp(Lerp(bottom, top, v) * 0.5f + 0.5f, 0, 1);
		}

		static float Fade(float t) => t * t * t * (t * (t * 6 - 15) + 10);
		static float Gradient(int hash, float x, float y) => ((hash & 1) == 0 ? x : -x) + ((hash & 2) == 0 ? y : -y);

		static int[] Shuffled()
		{
			int[] values = Enumerable.Range(0, 256).ToArray();
			new System.Random(0).Shuffle(values);
			return values.Concat(values).ToArray();
		}
	}

	public static class Random
	{
		/// <summary>
		/// Seeded with a fixed 1, so every run draws the same sequence, unlike Unity, whose seed
		/// changes between runs.
		/// </summary>
		static readonly System.Random generator = new System.Random(1);

		public static float value => (float)generator.NextDouble();
		public static float Range(float min, float max) => min + value * (max - min);
	}
}
