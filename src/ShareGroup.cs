/// <summary>
/// The group of monster skills that cool down together; the table gives the other groups by number.
/// </summary>
public enum ShareGroup
{
	None = 0,
}
