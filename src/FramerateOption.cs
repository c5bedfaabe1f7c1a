/// <summary>
/// Frame rate settings High 0, Middle 1, Low 2.
/// </summary>
public enum FramerateOption
{
	High   = 0,
	Middle = 1,
	Low    = 2,
}
