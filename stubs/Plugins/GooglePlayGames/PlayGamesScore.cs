// Stands in for Google Play Games' PlayGamesScore: one score of a leaderboard.
namespace GooglePlayGames
{
    public class PlayGamesScore
    {
        public long value { get; private set; }
    }
}
