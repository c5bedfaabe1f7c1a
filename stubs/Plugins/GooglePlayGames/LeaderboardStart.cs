// Stands in for Google Play Games' BasicApi.LeaderboardStart.
namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardStart
    {
        PlayerCentered = 2
    }
}
