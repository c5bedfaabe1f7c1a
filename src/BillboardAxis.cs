/// <summary>
/// Explicit values 0 to 5; several trailing notes repeat the same text, so go by the member names.
/// </summary>
public enum BillboardAxis
{
	LookAt      = 0, /// Look at the viewer
	YPinned     = 1, /// Use the viewers up, but the billboards direction
	LocalYPinned= 2, /// Use the viewers up, but the billboards direction
	XPinned     = 3, /// Use the viewers up, but the billboards direction
	LocalXPinned= 4, /// Billboard up is based on look direction, but its up is restricted to points up
	None        = 5, /// Completely axis aligned
}
