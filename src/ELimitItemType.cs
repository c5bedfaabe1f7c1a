/// <summary>
/// Item limit kinds: a plain limit (0) or a limit in days (1).
/// </summary>
public enum ELimitItemType
{
    Limit,
    LimitDays,
}
