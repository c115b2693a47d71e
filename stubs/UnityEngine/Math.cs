// A plain stand-in for Unity's math types: only what the game's scripts and the host call.
// System.Numerics does the quaternion work.
using System;
using N = System.Numerics;

namespace UnityEngine
{
	public record struct Vector2(float x, float y)
	{
		public float x = x, y = y;
		public static readonly Vector2 zero = default;
		public float sqrMagnitude => x * x + y * y;
	}

	public record struct Vector3(float x, float y, float z)
	{
		public float x = x, y = y, z = z;
		public static readonly Vector3 zero = default, forward = new(0, 0, 1), right = new(1, 0, 0);

		public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
		public static implicit operator N.Vector3(Vector3 v) => new(v.x, v.y, v.z);
		public static implicit operator Vector3(N.Vector3 v) => new(v.X, v.Y, v.Z);

		public void Normalize()
		{
			float length = ((N.Vector3)this).Length();
			this = length > 1e-5f ? this * (1 / length) : zero;
		}

		public static float Distance(Vector3 a, Vector3 b) => N.Vector3.Distance(a, b);

		// A critically damped spring, solved exactly over one frame.
		public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 velocity, float smoothTime)
		{
			float omega = 2 / Math.Max(1e-4f, smoothTime), t = Time.deltaTime, decay = MathF.Exp(-omega * t);
			Vector3 offset = current - target, drive = velocity + offset * omega;
			velocity = (velocity - drive * (omega * t)) * decay;
			return target + (offset + drive * t) * decay;
		}
	}

	public struct Quaternion
	{
		internal N.Quaternion q;
		Quaternion(N.Quaternion q) => this.q = q;
		public static Quaternion identity => new(N.Quaternion.Identity);

		// Unity's order: z first, then x, then y.
		public static Quaternion Euler(Vector3 degrees) => new(N.Quaternion.CreateFromYawPitchRoll(
			degrees.y * MathF.PI / 180, degrees.x * MathF.PI / 180, degrees.z * MathF.PI / 180));

		public static Quaternion LookRotation(Vector3 forward) => new(N.Quaternion.CreateFromYawPitchRoll(
			MathF.Atan2(forward.x, forward.z), -MathF.Asin(forward.y / ((N.Vector3)forward).Length()), 0));

		public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => new(N.Quaternion.Slerp(a.q, b.q, Mathf.Clamp(t, 0, 1)));
		public static Quaternion Inverse(Quaternion r) => new(N.Quaternion.Inverse(r.q));
		public static Quaternion operator *(Quaternion a, Quaternion b) => new(a.q * b.q);
		public static Vector3 operator *(Quaternion r, Vector3 v) => N.Vector3.Transform(v, r.q);
	}

	public static class Mathf
	{
		public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
		public static float Abs(float f) => Math.Abs(f);
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0, 1);
	}

	public static class Random
	{
		static readonly System.Random random = new();
		public static int Range(int min, int max) => random.Next(min, max);
		public static float Range(float min, float max) => min + (max - min) * random.Next((1 << 24) + 1) / (1 << 24);
	}
}
