using System;
using UnityEngine;
using Assets.Script.Common;

/// <summary>
/// Math shared by combat, movement and effects.
/// Angles are yaw in degrees on the ground plane (x, z): 0 looks along +z, 90 along +x, as
/// Transform.eulerAngles.y does. Percents are out of 100, "man" percents out of 10000.
/// </summary>
public static partial class CommonMath
{
	public const int PERCENT_DIVIDER_MAN = 10000;
	// 10000 of 10000 is the whole value.
	public const int MaxManPercentValue = PERCENT_DIVIDER_MAN;

	#region 퍼센트

	public static int PercentValue(int original, int percent)
	{
		return (int)((long)original * percent / 100);
	}

	public static int PercentValue(int original, float percent)
	{
		return (int)(original * (double)percent / 100);
	}

	public static float PercentValue(float original, float percent)
	{
		return original * percent / 100;
	}

	public static int ManPercentValue(int original, int manPercent)
	{
		return (int)((long)original * manPercent / PERCENT_DIVIDER_MAN);
	}

	public static int ManPercentValue(int original, long manPercent)
	{
		return (int)((long)original * manPercent / PERCENT_DIVIDER_MAN);
	}

	public static long ManPercentValue(long original, long manPercent)
	{
		return original * manPercent / PERCENT_DIVIDER_MAN;
	}

	public static float ManPercentValue(float original, float manPercent)
	{
		return original * manPercent / PERCENT_DIVIDER_MAN;
	}

	#endregion

	#region 회전

	/// <summary>
	/// Yaw of a direction on the ground plane (x, y of the vector stand for x, z).
	/// </summary>
	public static float ToDegree(this Vector2 direction)
	{
		return NormalizeDegree(Mathf.Atan2(direction.x, direction.y) * Mathf.Rad2Deg);
	}

	/// <summary>
	/// Yaw of a direction; its y is ignored.
	/// </summary>
	public static float ToDegree(this Vector3 direction)
	{
		return NormalizeDegree(Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg);
	}

	/// <summary>
	/// Unit direction of a yaw on the ground plane, x and z packed as x and y.
	/// </summary>
	public static Vector2 RotateToVec2(float rotationY)
	{
		float rad = rotationY * Mathf.Deg2Rad;
		return new Vector2(Mathf.Sin(rad), Mathf.Cos(rad));
	}

	public static Vector3 RotateToVec3(float rotationY)
	{
		float rad = rotationY * Mathf.Deg2Rad;
		return new Vector3(Mathf.Sin(rad), 0f, Mathf.Cos(rad));
	}

	/// <summary>
	/// Turns a ground direction by angleY degrees the way a yaw turns: Rotate((0,1), a) == RotateToVec2(a).
	/// </summary>
	public static void Rotate(ref Vector2 direction, float angleY)
	{
		float rad = angleY * Mathf.Deg2Rad;
		float cos = Mathf.Cos(rad);
		float sin = Mathf.Sin(rad);
		direction = new Vector2(direction.x * cos + direction.y * sin, -direction.x * sin + direction.y * cos);
	}

	/// <summary>
	/// Turns a vector about the y axis by angleY degrees; its y is kept.
	/// </summary>
	public static void Rotate(ref Vector3 direction, float angleY)
	{
		float rad = angleY * Mathf.Deg2Rad;
		float cos = Mathf.Cos(rad);
		float sin = Mathf.Sin(rad);
		direction = new Vector3(direction.x * cos + direction.z * sin, direction.y, -direction.x * sin + direction.z * cos);
	}

	/// <summary>
	/// Yaw that looks from 'from' to 'to'.
	/// </summary>
	public static float GetRotationY(Vector3 from, Vector3 to)
	{
		return ToDegree(new Vector2(to.x - from.x, to.z - from.z));
	}

	public static float GetRotationY(ITransform from, ITransform to)
	{
		return GetRotationY(from.Position, to.Position);
	}

	public static Quaternion QuaternionFromMatrix(Matrix4x4 m)
	{
		return Quaternion.LookRotation(m.GetColumn(2), m.GetColumn(1));
	}

	static float NormalizeDegree(float degree)
	{
		degree %= 360f;
		if (degree < 0f)
			degree += 360f;
		return degree;
	}

	#endregion

	#region 거리

	/// <summary>
	/// Distance on the ground plane; height is not counted.
	/// </summary>
	public static float GetDistance(Vector3 a, Vector3 b)
	{
		return Mathf.Sqrt(GetSqrtMagnitude(a, b));
	}

	public static float GetDistance(ITransform a, ITransform b)
	{
		return GetDistance(a.Position, b.Position);
	}

	/// <summary>
	/// Squared ground distance, for comparing distances without the root.
	/// </summary>
	public static float GetSqrtMagnitude(Vector3 a, Vector3 b)
	{
		float dx = b.x - a.x;
		float dz = b.z - a.z;
		return dx * dx + dz * dz;
	}

	public static float GetSqrtMagnitude(ITransform a, ITransform b)
	{
		return GetSqrtMagnitude(a.Position, b.Position);
	}

	#endregion

	#region 보간, 기타

	public static float CatmullRom(float p0, float p1, float p2, float p3, float t)
	{
		float t2 = t * t;
		float t3 = t2 * t;
		return 0.5f * ((2f * p1) + (-p0 + p2) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (-p0 + 3f * p1 - 3f * p2 + p3) * t3);
	}

	public static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
	{
		return new Vector3(CatmullRom(p0.x, p1.x, p2.x, p3.x, t), CatmullRom(p0.y, p1.y, p2.y, p3.y, t), CatmullRom(p0.z, p1.z, p2.z, p3.z, t));
	}

	public static Vector4 CatmullRom(Vector4 p0, Vector4 p1, Vector4 p2, Vector4 p3, float t)
	{
		return new Vector4(CatmullRom(p0.x, p1.x, p2.x, p3.x, t), CatmullRom(p0.y, p1.y, p2.y, p3.y, t),
			CatmullRom(p0.z, p1.z, p2.z, p3.z, t), CatmullRom(p0.w, p1.w, p2.w, p3.w, t));
	}

	public static Color CatmullRom(Color p0, Color p1, Color p2, Color p3, float t)
	{
		return new Color(CatmullRom(p0.r, p1.r, p2.r, p3.r, t), CatmullRom(p0.g, p1.g, p2.g, p3.g, t),
			CatmullRom(p0.b, p1.b, p2.b, p3.b, t), CatmullRom(p0.a, p1.a, p2.a, p3.a, t));
	}

	/// <summary>
	/// Remainder of value over divider, always in [0, divider).
	/// </summary>
	public static float Modf(float value, float divider)
	{
		if (divider == 0f)
			return 0f;
		return value - divider * Mathf.Floor(value / divider);
	}

	/// <summary>
	/// Fractional part, in [0, 1).
	/// </summary>
	public static float Frac(float value)
	{
		return value - Mathf.Floor(value);
	}

	public static Vector3 RandomRange(Vector3 min, Vector3 max)
	{
		return new Vector3(UnityEngine.Random.Range(min.x, max.x), UnityEngine.Random.Range(min.y, max.y), UnityEngine.Random.Range(min.z, max.z));
	}

	/// <summary>
	/// For a world position off the main camera's view: the viewport point on the screen edge
	/// toward it and the angle of that direction (degrees, counter-clockwise from screen right).
	/// Returns false when the position is on screen (nothing to point at).
	/// </summary>
	public static bool GetEdgeViewportPoint(Vector3 worldPosition, out Vector3 edgePoint, out float angle)
	{
		edgePoint = new Vector3(0.5f, 0.5f, 0f);
		angle = 0f;
		Camera camera = Camera.main;
		if (camera == null)
			return false;

		Vector3 viewport = camera.WorldToViewportPoint(worldPosition);
		bool behind = viewport.z < 0f;
		if (!behind && viewport.x >= 0f && viewport.x <= 1f && viewport.y >= 0f && viewport.y <= 1f)
		{
			edgePoint = viewport;
			return false;
		}

		Vector2 dir = new Vector2(viewport.x - 0.5f, viewport.y - 0.5f);
		// Behind the camera the projection is mirrored.
		if (behind)
			dir = -dir;
		if (dir.sqrMagnitude < 1e-8f)
			dir = new Vector2(0f, -1f);

		float scale = 0.5f / Mathf.Max(Mathf.Abs(dir.x), Mathf.Abs(dir.y));
		edgePoint = new Vector3(0.5f + dir.x * scale, 0.5f + dir.y * scale, 0f);
		angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
		return true;
	}

	#endregion
}
