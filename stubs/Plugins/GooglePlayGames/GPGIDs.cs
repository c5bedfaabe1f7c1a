// Stands in for the Google Play Games id constants class the plugin generates from the console's resources.
/// <summary>
/// Achievement ids by index. No Google Play resources come with the code, so no id is known: each
/// slot is null, which the callers take as "no achievement". LevelIds has one slot for each of
/// levels 10, 15, ..., 55 that SocialPlatform maps to an index; royal ranks have no known count.
/// </summary>
public static class GPGIDs
{
    public static readonly string[] LevelIds = new string[10];
    public static readonly string[] RoyalrankIds = new string[0];
}
