using UnityEngine;

/// <summary>
/// Small math helpers, mostly thin wrappers over Mathf.
/// </summary>
public static class MathS {
	public static float Clamp(float value, float min, float max) {
		return Mathf.Clamp(value, min, max);
	}

	public static int Clamp(int value, int min, int max) {
		return Mathf.Clamp(value, min, max);
	}

	public static float Clamp01(float value) {
		return Mathf.Clamp01(value);
	}

	/// <summary>
	/// t is clamped to 0..1.
	/// </summary>
	public static float Lerp(float a, float b, float t) {
		return Mathf.Lerp(a, b, t);
	}

	/// <summary>
	/// t is not clamped, so values outside 0..1 extrapolate.
	/// </summary>
	public static float LerpUnclamped(float a, float b, float t) {
		return a + (b - a) * t;
	}

	public static float SmoothStep(float from, float to, float t) {
		return Mathf.SmoothStep(from, to, t);
	}

	public static float Min(float a, float b) {
		return Mathf.Min(a, b);
	}

	public static int Min(int a, int b) {
		return Mathf.Min(a, b);
	}

	public static float Max(float a, float b) {
		return Mathf.Max(a, b);
	}

	public static float Abs(float f) {
		return Mathf.Abs(f);
	}

	/// <summary>
	/// t is clamped to 0..1, as in Vector3.Lerp.
	/// </summary>
	public static Vector3 Vector3Lerp(Vector3 a, Vector3 b, float t) {
		return Vector3.Lerp(a, b, t);
	}
}
