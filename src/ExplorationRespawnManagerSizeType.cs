/// <summary>
/// How a battle collider's size is given on an exploration respawn manager: as a factor (0 to 1)
/// of the area, or as a value of its own.
/// </summary>
public enum ExplorationRespawnManagerSizeType
{
	Factor = 0,
	Value = 1,
}
