/// <summary>
/// Interpolation modes for animation keys; Discrete and Instant share Constant's value 0.
/// </summary>
public enum AnimatorInterpolate
{
	Constant = 0,
	Linear = 1,
	Curve = 2,
	Discrete = Constant,
	Instant = Constant,
}
