/*
 * Checks CommonMath helpers by worked values: percent and per-ten-thousand scaling, yaw measured
 * from +Z toward +X and its unit vectors, distance on the ground ignoring height, and modulo,
 * fraction and Catmull-Rom interpolation.
 */
using Assets.Script.Common;
using UnityEngine;
using Xunit;

public class CommonMathTests
{
	/// <summary>
	/// A minimal ITransform, so the overloads that take transforms can be given plain positions.
	/// </summary>
	class Spot : ITransform
	{
		public Spot(float x, float y, float z) { Position = new Vector3(x, y, z); }
		public Vector3 Position { get; set; }
		public float RotationY { get; set; }
	}

	[Fact]
	public void PercentsAreOutOfAHundredAndManPercentsOutOfTenThousand()
	{
		// 200 at 15% is 30; a negative rate works too, since 1000 at -2.5% is -25.
		Assert.Equal(30, CommonMath.PercentValue(200, 15));
		Assert.Equal(-25, CommonMath.PercentValue(1000, -2.5f));
		Assert.Equal(1.5f, CommonMath.PercentValue(10f, 15f), 4);

		// 10000 is the whole value; 500 is 5%.
		Assert.Equal(1234, CommonMath.ManPercentValue(1234, CommonMath.MaxManPercentValue));
		Assert.Equal(50, CommonMath.ManPercentValue(1000, 500));
		Assert.Equal(50, CommonMath.ManPercentValue(1000, 500L));
		// A big HP times a big rate does not overflow on the way.
		Assert.Equal(1500000000, CommonMath.ManPercentValue(2000000000, 7500));
		Assert.Equal(25000000000L, CommonMath.ManPercentValue(100000000000L, 2500L));
		Assert.Equal(0.5f, CommonMath.ManPercentValue(10f, 500f), 4);
	}

	[Fact]
	public void RotationZeroLooksAlongZAndNinetyAlongX()
	{
		Assert.Equal(0f, CommonMath.GetRotationY(Vector3.zero, new Vector3(0, 5, 3)), 3);
		Assert.Equal(90f, CommonMath.GetRotationY(Vector3.zero, new Vector3(2, 0, 0)), 3);
		// From (1,0,1) to (-4,0,1) the direction is along -X, which is 270 degrees.
		Assert.Equal(270f, CommonMath.GetRotationY(new Vector3(1, 0, 1), new Vector3(-4, 0, 1)), 3);

		Vector2 dir = CommonMath.RotateToVec2(90f);
		Assert.Equal(1f, dir.x, 4);
		Assert.Equal(0f, dir.y, 4);
		Vector3 dir3 = CommonMath.RotateToVec3(180f);
		Assert.Equal(-1f, dir3.z, 4);
		Assert.Equal(0f, dir3.y, 4);

		// The angle of a direction and the direction of an angle agree.
		Assert.Equal(135f, CommonMath.ToDegree(CommonMath.RotateToVec2(135f)), 3);
		// -60 comes back as 300, so the angle is returned wrapped to a positive value.
		Assert.Equal(300f, CommonMath.ToDegree(CommonMath.RotateToVec3(-60f)), 3);
	}

	[Fact]
	public void RotateTurnsADirectionAsTheYawDoes()
	{
		Vector2 forward = new Vector2(0f, 1f);
		CommonMath.Rotate(ref forward, 30f);
		Vector2 expected = CommonMath.RotateToVec2(30f);
		Assert.Equal(expected.x, forward.x, 4);
		Assert.Equal(expected.y, forward.y, 4);

		Vector3 v = new Vector3(0f, 2f, 1f);
		// (0,2,1) points along +Z; turned 90 degrees it points along +X, and y stays 2.
		CommonMath.Rotate(ref v, 90f);
		Assert.Equal(1f, v.x, 4);
		Assert.Equal(2f, v.y, 4);
		Assert.Equal(0f, v.z, 4);
	}

	[Fact]
	public void DistancesAreOnTheGround()
	{
		var a = new Spot(0, 0, 0);
		var b = new Spot(3, 10, 4);
		// b is 3 and 4 away on the ground and 10 up; the height is ignored, so the distance is 5
		// and its square 25.
		Assert.Equal(5f, CommonMath.GetDistance(a, b), 4);
		Assert.Equal(25f, CommonMath.GetSqrtMagnitude(a, b), 4);
		Assert.Equal(CommonMath.GetRotationY(a.Position, b.Position), CommonMath.GetRotationY(a, b), 4);
	}

	[Fact]
	public void ModfFracAndCatmullRom()
	{
		Assert.Equal(0.25f, CommonMath.Modf(2.25f, 0.5f), 4);
		// Modf(-1.5, 2) gives 0.5 and Frac(-0.25) gives 0.75, so both return a non-negative
		// remainder for negative input.
		Assert.Equal(0.5f, CommonMath.Modf(-1.5f, 2f), 4);
		Assert.Equal(0.75f, CommonMath.Frac(-0.25f), 4);
		// The curve passes through its inner points.
		Assert.Equal(2f, CommonMath.CatmullRom(0f, 2f, 5f, 9f, 0f), 4);
		Assert.Equal(5f, CommonMath.CatmullRom(0f, 2f, 5f, 9f, 1f), 4);
		// On a straight line it stays on the line.
		Assert.Equal(2.5f, CommonMath.CatmullRom(1f, 2f, 3f, 4f, 0.5f), 4);
	}
}
