// Stands in for Google Play Games' BasicApi.LeaderboardCollection.
namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardCollection
    {
        Public = 1
    }
}
