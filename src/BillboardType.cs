/// <summary>
/// Explicit values; Normal is 0 and is the default.
/// </summary>
public enum BillboardType
{
	Normal        = 0, /// Billboards face the camera position
	Static        = 1, /// Billboards face a fixed direction
	Imported      = 2, /// Billboards are facing manually calculated directions
}
