/// <summary>
/// Wrap modes for animation time: Loop 0, Clamp 1, PingPong 2.
/// </summary>
public enum AnimatorWrapMode
{
	Loop     = 0,
	Clamp    = 1,
	PingPong = 2,
}
