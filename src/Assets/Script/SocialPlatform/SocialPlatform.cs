/*
 * Wraps the login plugin and Google Play Games behind one singleton that the rest of the game asks
 * for the active platform, its user id and its access token. Logins start through
 * SilentAuthenticate or Authenticate, and both hand OnAuthenticated to the plugin as the
 * completion handler. The authenticating flag blocks a second request until that handler, a logout
 * or an unsupported platform clears it. A successful login also loads the player's leaderboard
 * score, and AddLeaderboardScore builds on that score when it reports wins. Achievement and
 * leaderboard calls do nothing unless Google is logged in, and a failed report is sent at most
 * three times in total.
 */
using UnityEngine;
using ServerLibrary.Packets;
using Assets.Script.Common;

namespace Assets.Script.SocialPlatform
{
    public class SocialPlatform
    {
        /// <summary>
        /// Single shared instance, so every caller sees the same login flags, score and saved
        /// callback.
        /// </summary>
        public static readonly SocialPlatform Instance = new SocialPlatform();

        private bool authenticated;
        public bool Authenticated { get { return authenticated; } }
        /// <summary>
        /// True from the start of a login request until OnAuthenticated runs, or a default branch,
        /// LogOut or OnlyPluginLogout clears it. While it is true, Authenticate and
        /// SilentAuthenticate return at once.
        /// </summary>
        private bool authenticating;
        public bool Authenticating { get { return authenticating; } }

        /// <summary>
        /// Token for whichever platform GetPlatformId picks, so with Facebook and Google both
        /// logged in this is the Facebook token. A guest, or no login at all, gives an empty
        /// string.
        /// </summary>
        public string AccessToken
        {
            get
            {
                var accesstoken = string.Empty;
                switch (GetPlatformId())
                {
                    case PlatformID.FACEBOOK:
                        accesstoken = AnalyticsSingleton.Instance.GetAccessToken(LoginType.FACEBOOK);
                        break;
                    case PlatformID.GAMECENTER_IOS:
                        accesstoken = AnalyticsSingleton.Instance.GetAccessToken(LoginType.GAMECENTER_IOS);
                        break;
                    case PlatformID.GOOGLE:
                        accesstoken = AnalyticsSingleton.Instance.GetAccessToken(LoginType.GOOGLE);
                        break;
                }

                return accesstoken;
            }
        }
        /// <summary>
        /// Same lookup as AccessToken but for a platform the caller chooses, and it does not check
        /// that the platform is logged in. GUEST and any other id give an empty string.
        /// </summary>
        public string GetAccessTokenWithLoginType(PlatformID platformID)
        {
            var accesstoken = string.Empty;

            switch (platformID)
            {
                case PlatformID.FACEBOOK:
                    accesstoken = AnalyticsSingleton.Instance.GetAccessToken(LoginType.FACEBOOK);
                    break;
                case PlatformID.GAMECENTER_IOS:
                    accesstoken = AnalyticsSingleton.Instance.GetAccessToken(LoginType.GAMECENTER_IOS);
                    break;
                case PlatformID.GOOGLE:
                    accesstoken = AnalyticsSingleton.Instance.GetAccessToken(LoginType.GOOGLE);
                    break;
            }

            return accesstoken;
        }
        /// <summary>
        /// Last known leaderboard score. It is -1 while InitMyLeaderboardScore is loading or after
        /// all its attempts fail, and AddLeaderboardScore reports nothing while it is negative.
        /// </summary>
        public long MyLeaderboardScore { get; private set; }

        /// <summary>
        /// Checks platforms in a fixed priority (Facebook, Game Center, Google, then guest) and
        /// returns the first one that is logged in.
        /// </summary>
        public PlatformID GetPlatformId()
        {
            if (IsLoggedIn(PlatformID.FACEBOOK)) return PlatformID.FACEBOOK;
            if (IsLoggedIn(PlatformID.GAMECENTER_IOS)) return PlatformID.GAMECENTER_IOS;
            if (IsLoggedIn(PlatformID.GOOGLE)) return PlatformID.GOOGLE;
            if (IsLoggedIn(PlatformID.GUEST)) return PlatformID.GUEST;

            return PlatformID.INVALID_PLATFORM_ID;
        }

        /// <summary>
        /// Returns the stored plugin id only for a logged-in Facebook, Game Center or Google
        /// account. A logged-in guest or any logged-out platform gives an empty string.
        /// </summary>
        public string GetPlatformUserId(PlatformID platformId)
        {
            if (IsLoggedIn(platformId))
            {
                switch (platformId)
                {
                    case PlatformID.FACEBOOK:
                        return AnalyticsSingleton.Instance.facebookId;
                    case PlatformID.GAMECENTER_IOS:
                        return AnalyticsSingleton.Instance.iosGameCenterId;
                    case PlatformID.GOOGLE:
                        return AnalyticsSingleton.Instance.googleId;
                    default:
                        return string.Empty;
                }
            }
            else
                return string.Empty;
        }

        #region authenticate

        /// <summary>
        /// Tries to restore a session without user action. It returns early if already
        /// authenticated or if a request is pending, and it stores no callback, so only
        /// OnAuthenticated's own handling runs.
        /// </summary>
        public void SilentAuthenticate()
        {
            if (authenticating || authenticated) return;
            authenticating = true;

            // Nothing is logged in, but a Google login was saved earlier and this is not Google's
            // first login. Google login is therefore requested with true as the third argument,
            // the same value the other restore paths pass.
            if (!AnalyticsSingleton.Instance.IsGoogleFirstLogin && LocalDataContainer.IsGoogleLogedin && GetPlatformId() == PlatformID.INVALID_PLATFORM_ID)
            {
                AnalyticsSingleton.Instance.LogIn(LoginType.GOOGLE, OnAuthenticated, true);
            }
            else if (!IsLoggedIn(PlatformID.GOOGLE) && !LocalDataContainer.IsLoggedOut)
            {
                // Google is not logged in and the user has not explicitly logged out, so Google
                // login is requested with false as the third argument, the same value Authenticate
                // uses.
                AnalyticsSingleton.Instance.LogIn(LoginType.GOOGLE, OnAuthenticated, false);
                return;
            }
            else
            {
                // Re-runs the login of the platform that is already active, passing true. A guest
                // or no platform starts no request, so the pending flag is cleared here; otherwise
                // no later login could begin.
                switch (GetPlatformId())
                {
                    case PlatformID.GAMECENTER_IOS:
                        AnalyticsSingleton.Instance.LogIn(LoginType.GAMECENTER_IOS, OnAuthenticated, true);
                        break;
                    case PlatformID.GOOGLE:
                        AnalyticsSingleton.Instance.LogIn(LoginType.GOOGLE, OnAuthenticated, true);
                        break;
                    case PlatformID.FACEBOOK:
                        AnalyticsSingleton.Instance.LogIn(LoginType.FACEBOOK, OnAuthenticated, true);
                        break;
                    default:
                        authenticating = false;
                        break;
                }
            }


        }

        /// <summary>
        /// Completion handler for every login request. On failure it saves IsLoggedOut, which stops
        /// SilentAuthenticate from starting an interactive Google login the next time.
        /// </summary>
        public void OnAuthenticated(bool success)
        {
            // 조용히 인증을 받는 과정에서는 인증 성공, 실패 처리 기존대로 하면 됨.
            if (success)
            {
                // 로드시 인증 완료 후 내 리더보드 점수를 초기화 함.
                // 이때 사용중인 토큰으로 authorization 이 수행됨.
                // 리더보드와 상관 없는 시점에 authorization 을 수행하면 에러가 발생할 수도 있음.
                InitMyLeaderboardScore();

                // Set once the score load has been started. The score itself is filled in by that
                // load's callback, so it may still be -1 at this point.
                authenticated = true;
            }
            else
            {
                LocalDataContainer.IsLoggedOut = true;
                LocalDataContainer.SaveData();
            }

            // Cleared before the callback runs so the callback can start another Authenticate
            // call. The saved callback is dropped before it runs so it fires once.
            authenticating = false;

            var callback = authCallback;
            authCallback = null;
            if (callback != null)
            {
                callback(success);
            }
        }

        public delegate void AuthCallback(bool success);
        /// <summary>
        /// Callback from the latest Authenticate call. OnAuthenticated copies it, clears the field,
        /// then invokes the copy, so it fires once.
        /// </summary>
        private AuthCallback authCallback;

        /// <summary>
        /// Starts an interactive login for one platform. Unlike SilentAuthenticate, it runs even
        /// when already authenticated. If a request is pending, it returns without storing or
        /// calling this callback.
        /// </summary>
        public void Authenticate(PlatformID id, AuthCallback callback = null)
        {
            if (authenticating) return;
            authenticating = true;
            authCallback = callback;

            switch (id)
            {
                case PlatformID.FACEBOOK:
                    AnalyticsSingleton.Instance.LogIn(LoginType.FACEBOOK, OnAuthenticated, false);
                    break;
                case PlatformID.GAMECENTER_IOS:
                    AnalyticsSingleton.Instance.LogIn(LoginType.GAMECENTER_IOS, OnAuthenticated, false);
                    break;
                case PlatformID.GOOGLE:
                    AnalyticsSingleton.Instance.LogIn(LoginType.GOOGLE, OnAuthenticated, false);
                    break;
                default:
                    // Guest and unknown ids start no request, so the pending flag is cleared and
                    // no callback is invoked here.
                    authenticating = false;
                    break;
            }
        }

        /// <summary>
        /// Plugin platforms ask the plugin, guest state comes from the saved LocalDataContainer
        /// flag, and unknown ids give false.
        /// </summary>
        public bool IsLoggedIn(PlatformID id)
        {
            switch (id)
            {
                case PlatformID.FACEBOOK:
                    return AnalyticsSingleton.Instance.IsLogedIn(LoginType.FACEBOOK);
                case PlatformID.GAMECENTER_IOS:
                    return AnalyticsSingleton.Instance.IsLogedIn(LoginType.GAMECENTER_IOS);
                case PlatformID.GOOGLE:
                    return AnalyticsSingleton.Instance.IsLogedIn(LoginType.GOOGLE);
                case PlatformID.GUEST:
                    return LocalDataContainer.IsGuestLoggedIn;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Logs out of one platform, then always resets both login flags and the engine access
        /// token, even when that platform was not the active one.
        /// </summary>
        public void LogOut(PlatformID id)
        {
            switch (id)
            {
                case PlatformID.FACEBOOK:
                    AnalyticsSingleton.Instance.LogOut(LoginType.FACEBOOK);
                    break;
                case PlatformID.GAMECENTER_IOS:
                    AnalyticsSingleton.Instance.LogOut(LoginType.GAMECENTER_IOS);
                    break;
                case PlatformID.GOOGLE:
                    AnalyticsSingleton.Instance.LogOut(LoginType.GOOGLE);
                    break;
                case PlatformID.GUEST:
                    // Guest logout is local only: the saved flag is cleared and persisted, and the
                    // engine leaves guest mode.
                    LocalDataContainer.IsGuestLoggedIn = false;
                    LocalDataContainer.SaveData();
                    Assets.Script.Engine.Engine.GuestLoginMode = false;
                    break;
                default:
                    break;
            }

            authenticating = authenticated = false;
            Assets.Script.Engine.Engine.AccessToken = string.Empty;
        }

        /// <summary>
        /// Logs out of every platform, then records an explicit logout so that SilentAuthenticate
        /// will not start an interactive Google login on its own.
        /// </summary>
        public void LogOut()
        {
            LogOut(PlatformID.FACEBOOK);
            LogOut(PlatformID.GUEST);
            LogOut(PlatformID.GOOGLE);
            LogOut(PlatformID.GAMECENTER_IOS);

            LocalDataContainer.IsLoggedOut = true;
            LocalDataContainer.SaveData();
        }

        /// <summary>
        /// Drops only the plugin session and the local flags. Unlike LogOut, it leaves IsLoggedOut
        /// and the guest state untouched.
        /// </summary>
        public void OnlyPluginLogout(LoginType platform)
        {
            AnalyticsSingleton.Instance.InstantLogOut(platform);

            authenticating = authenticated = false;
            Assets.Script.Engine.Engine.AccessToken = string.Empty;
        }

        /// <summary>
        /// Full logout that also discards the stored guest login token.
        /// </summary>
        public void BreakUp()
        {
            LocalDataContainer.GuestLoginTokenValue = string.Empty;
            LogOut();
        }
        #endregion

        #region GooglePlayGames Specific Section

        bool CanGPGS
        {
            get { return IsLoggedIn(PlatformID.GOOGLE); }
        }

        public void ShowAchievementsUI()
        {
            if (CanGPGS)
            {
                GooglePlayGames.PlayGamesPlatform.Instance.ShowAchievementsUI();
            }
        }

        /// <summary>
        /// Reports 0 progress, which reveals the achievement without unlocking it. With the default
        /// iterCount of 3, a failing report is sent at most three times: calls with 3, 2 and 1
        /// send, and 0 returns.
        /// </summary>
        public void RevealAchievement(string achievementId, int iterCount = 3)
        {
            if (iterCount <= 0)
            {
                return;
            }

            if (CanGPGS)
            {
                UnityEngine.Social.ReportProgress(achievementId, 0.0f, (success) =>
                {
                    if (!success)
                    {
                        RevealAchievement(achievementId, iterCount - 1);
                    }
                });
            }
        }

        public void UnlockAchievement(string achievementId, int iterCount = 3)
        {
            if (iterCount <= 0)
            {
                return;
            }

            // Social.ReportProgress takes a percentage, so 100 marks the achievement complete.
            double progress = 100.0f;

            if (CanGPGS)
            {
                UnityEngine.Social.ReportProgress(achievementId, progress, (success) =>
                {
                    if (!success)
                    {
                        UnlockAchievement(achievementId, iterCount - 1);
                    }
                });
            }
        }

        public void IncrementAchievement(string achievementId, int steps, int iterCount = 3)
        {
            if (iterCount <= 0)
            {
                return;
            }

            if (CanGPGS)
            {
                // Incremental achievements go straight through the Play Games API with a step
                // count, and each retry sends the same number of steps.
                GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement(achievementId, steps, (success) =>
                {
                    if (!success)
                    {
                        IncrementAchievement(achievementId, steps, iterCount - 1);
                    }
                });
            }
        }

        /// <summary>
        /// Ranks start at 1: rank 1 maps to RoyalrankIds[0] and rank 3 to [2]. A rank of zero or
        /// below gives null.
        /// </summary>
        private string GetRoyalRankAchievementId(int rank)
        {
            string id = (rank > 0) ? GPGIDs.RoyalrankIds[rank - 1] : null;

            return id;
        }

        /// <summary>
        /// Only multiples of 5 from 10 to 55 map to an achievement. Level 10 gives LevelIds[0],
        /// level 25 gives index (25/5)-2 = 3, and level 55 gives [9]. Level 12 or level 60 gives
        /// null.
        /// </summary>
        private string GetLevelupAchievmentId(int level)
        {
            const int maxLevel = 55;

            if (level > maxLevel)
            {
                return null;
            }

            const int firstUnlockLevel = 10;

            string id = (level >= firstUnlockLevel && level % 5 == 0) 
                ? GPGIDs.LevelIds[(level / 5) - 2] : null;

            return id;
        }

        /// <summary>
        /// A null or empty id is skipped, so ranks and levels without an achievement do nothing.
        /// </summary>
        public void OnRankAchieved(int rank)
        {
            string achievementId = GetRoyalRankAchievementId(rank);

            if (!string.IsNullOrEmpty(achievementId))
            {
                UnlockAchievement(achievementId, 3);
            }
        }

        public void OnLevelAchieved(int level)
        {
            string achievementId = GetLevelupAchievmentId(level);

            if (!string.IsNullOrEmpty(achievementId))
            {
                UnlockAchievement(achievementId, 3);
            }
        }

        private const string RankingBoard = @"LEADERBOARD_ID_PLACEHOLDER";

        /// <summary>
        /// Counts one win by reporting MyLeaderboardScore + 1 as the new absolute score. A loss, a
        /// missing Google login or a score not yet loaded (negative) reports nothing.
        /// </summary>
        public void AddLeaderboardScore(MultiBattleResult result, int iterCount = 3)
        {
            if (iterCount <= 0)
            {
                return;
            }

            if (result != MultiBattleResult.Win || !IsLoggedIn(PlatformID.GOOGLE) || MyLeaderboardScore < 0) return;

            // 승리시 리더보드 점수는 1씩 증가 하므로
            long addScore = 1;

            GooglePlayGames.PlayGamesPlatform.Instance.ReportScore(MyLeaderboardScore + addScore, RankingBoard, (_success) =>
            {
                // 성공 시 내 리더보드 점수를 갱신.
                if (_success)
                {
                    // The local value only advances on success, so a retry reports the same score
                    // again rather than adding the win twice.
                    MyLeaderboardScore += addScore;
                }
                else
                {
                    // 실패 시 다시 시도함.
                    AddLeaderboardScore(result, iterCount - 1);
                }
            });
        }

        public void ShowLeaderboard()
        {
            // 로그인이 안 되어 있다면 UI 를 띄우지 않아요.
            if (!IsLoggedIn(PlatformID.GOOGLE)) return;

            // UI 를 띄우는 명령 하나면 됨.
            GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI(RankingBoard);
        }

        /// <summary>
        /// Reads the player's own all-time public score (one entry, player-centered) so that later
        /// wins can be reported as absolute totals.
        /// </summary>
        private void InitMyLeaderboardScore(int iterCount = 3)
        {
            if(iterCount <= 0)
            {
                return;
            }

            if (!IsLoggedIn(PlatformID.GOOGLE)) return;

            // Marked unknown before the request so AddLeaderboardScore skips wins until the load
            // succeeds. If all three attempts fail, the score stays -1.
            MyLeaderboardScore = -1;

            // 정상적 호출을 위해서는 미리 authentication  이 되어 있어야 함.
            GooglePlayGames.PlayGamesPlatform.Instance.LoadScores(RankingBoard, GooglePlayGames.BasicApi.LeaderboardStart.PlayerCentered, 1,
                GooglePlayGames.BasicApi.LeaderboardCollection.Public, GooglePlayGames.BasicApi.LeaderboardTimeSpan.AllTime,
                (_data) =>
                {
                    if (_data.Valid)
                    {
                        // 성공 했을 때만 MyLeaderboardScore 세팅.
                        MyLeaderboardScore = _data.PlayerScore.value;
                    }
                    else
                    {
                        // 실패 시 다시 시도함.
                        InitMyLeaderboardScore(iterCount - 1);
                    }
                });
        }
        #endregion
    }
}
