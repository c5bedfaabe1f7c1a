/// <summary>
/// Time constants the dialogs count with.
/// </summary>
public static class Define
{
    public const int TIME_SECONDS_MINUTE = 60;
}
