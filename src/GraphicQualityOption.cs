/// <summary>
/// Graphics quality settings High 0, Middle 1, Low 2.
/// </summary>
public enum GraphicQualityOption
{
	High   = 0,
	Middle = 1,
	Low    = 2,
}
