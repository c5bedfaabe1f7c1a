using ServerLibrary.Packets;

/// <summary>
/// Google Play Games achievement ids: one per royal rank from rank 1, one per level 10, 15, ...
/// 55. The ids come from the game's Play console and are not in the source, so every entry is
/// empty and SocialPlatform unlocks nothing. Read after the tables are loaded.
/// </summary>
public static class GPGIDs
{
    public static readonly string[] RoyalrankIds = new string[MissionTable.GetRankInfo().Length];
    public static readonly string[] LevelIds = new string[10];
}
