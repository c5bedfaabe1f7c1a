// Stands in for Google Play Games' BasicApi.LeaderboardTimeSpan.
namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardTimeSpan
    {
        AllTime = 3
    }
}
