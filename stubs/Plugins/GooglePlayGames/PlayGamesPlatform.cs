// Stands in for Google Play Games' PlayGamesPlatform: nobody is signed in, so every call that needs a player fails.
using System;
using UnityEngine;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
    /// <summary>
    /// The platform object of the Google Play Games plugin. Here no player can sign in: Authenticate
    /// answers false, the server auth code is refused, and achievements and scores are not sent.
    /// </summary>
    public class PlayGamesPlatform
    {
        private static PlayGamesPlatform s_instance;

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = new PlayGamesPlatform();
                }
                return s_instance;
            }
        }

        public static PlayGamesPlatform Activate()
        {
            Debug.Log("PlayGamesPlatform: activated (no sign-in service here)");
            return Instance;
        }

        public bool IsAuthenticated()
        {
            return false;
        }

        public void Authenticate(Action<bool> callback, bool silent)
        {
            Debug.Log("PlayGamesPlatform: sign-in is not available, nobody is signed in");
            if (callback != null)
            {
                callback(false);
            }
        }

        /// <summary>
        /// The signed-in player's id; null while nobody is signed in.
        /// </summary>
        public string GetUserId()
        {
            return null;
        }

        public void SignOut()
        {
        }

        public void GetServerAuthCode(Action<CommonStatusCodes, string> callback)
        {
            if (callback != null)
            {
                callback(CommonStatusCodes.SignInRequired, null);
            }
        }

        public void ShowAchievementsUI()
        {
            Debug.Log("PlayGamesPlatform: achievements UI not shown, nobody is signed in");
        }

        public void IncrementAchievement(string achievementId, int steps, Action<bool> callback)
        {
            if (callback != null)
            {
                callback(false);
            }
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (callback != null)
            {
                callback(false);
            }
        }

        public void ShowLeaderboardUI(string leaderboardId)
        {
            Debug.Log("PlayGamesPlatform: leaderboard UI not shown, nobody is signed in");
        }

        public void LoadScores(string leaderboardId, LeaderboardStart start, int rowCount, LeaderboardCollection collection, LeaderboardTimeSpan timeSpan, Action<LeaderboardScoreData> callback)
        {
            if (callback != null)
            {
                callback(new LeaderboardScoreData(false, null));
            }
        }
    }
}
