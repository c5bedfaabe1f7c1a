// Stands in for Google Play Games' BasicApi.LeaderboardScoreData: the answer to a score load.
namespace GooglePlayGames.BasicApi
{
    public class LeaderboardScoreData
    {
        public LeaderboardScoreData(bool valid, PlayGamesScore playerScore)
        {
            Valid = valid;
            PlayerScore = playerScore;
        }

        public bool Valid { get; private set; }

        /// <summary>
        /// The signed-in player's score; null when the load failed.
        /// </summary>
        public PlayGamesScore PlayerScore { get; private set; }
    }
}
