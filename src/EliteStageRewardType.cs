/// <summary>
/// Reward kinds for elite stages, numbered 0 to 4.
/// </summary>
public enum EliteStageRewardType
{
    None,
    AppendMaterial,
    AppendItem,
    AppendGold,
    Stone,
}
