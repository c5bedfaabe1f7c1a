/// <summary>
/// Stage of a sticking deal: first attached to its target, then flying on as a bullet.
/// </summary>
public enum StickDealType
{
	Attach,
	Bullet,
}
