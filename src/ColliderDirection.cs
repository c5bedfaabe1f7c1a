/// <summary>
/// Collider axis indices: X 0, Y 1, Z 2.
/// </summary>
public enum ColliderDirection
{
	X = 0,
	Y = 1,
	Z = 2,
}
