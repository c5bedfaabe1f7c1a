/// <summary>
/// The classes items are made for, numbered by class ID (0 is the warrior, as the inventory's
/// class lock texts read the IDs).
/// </summary>
public static class ItemClass
{
	public enum CLASS_LIST : byte
	{
		CLASS_WARRIOR = 0,
	}
}
