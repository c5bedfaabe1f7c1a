using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Assets.Script.Common;
using UnityEngine;

namespace Assets.Script.Service
{
    /// <summary>
    /// The web side of events: the notice and event board pages (their addresses come from the
    /// notice service and the local formula table, none is fixed here), whether the notice board has
    /// something new since it was last opened (asked of the check address of the settings), and the
    /// cross-promotion missions. With the web services off (Config.UdwState is UdwNoUse) or no
    /// address known, there is no board and no event, and nothing is sent.
    /// </summary>
    public static class WebEvent
    {
        public enum CrossPromotionMissionId
        {
            Install = 1,
            Nick = 2,
        }

        private static bool m_isNewNotiBoard;
        private static long m_latestNotiBoardStamp;

        /// <summary>
        /// The notice board page the notice service gave.
        /// </summary>
        public static string Url { get; set; }

        /// <summary>
        /// Set when the knightage (nickname) creation dialog has been shown in this run.
        /// </summary>
        public static bool IsKnightCreateDialog { get; set; }

        private static bool IsServiceOff
        {
            get { return Config.UdwState == Config.UdwNoUse; }
        }

        private static string GetLocalFormulaUrl(LocalFormulaDataTitle live, LocalFormulaDataTitle qa)
        {
            try
            {
                LocalFormulaData data = LocalFormulaTable.Get(Config.UdwState == Config.UdwLive ? live : qa);
                return data.Described ?? string.Empty;
            }
            catch (KeyNotFoundException)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Empty when there is no notice board.
        /// </summary>
        public static string GetNotiBoardUrl()
        {
            if (IsServiceOff)
                return string.Empty;
            if (!string.IsNullOrEmpty(Url))
                return Url;
            return GetLocalFormulaUrl(LocalFormulaDataTitle.NotiBoardUrlLive, LocalFormulaDataTitle.NotiBoardUrlQA);
        }

        /// <summary>
        /// Empty when there is no event board.
        /// </summary>
        public static string GetEventNotiBoardUrl()
        {
            if (IsServiceOff)
                return string.Empty;
            return GetLocalFormulaUrl(LocalFormulaDataTitle.EventNotiBoardUrlLive, LocalFormulaDataTitle.EventNotiBoardUrlQA);
        }

        public static bool IsNewNotiBoard()
        {
            return m_isNewNotiBoard;
        }

        /// <summary>
        /// Asks the check address for the stamp of the board's latest post; a stamp later than the
        /// one seen last marks the board new. forceNew marks it new whatever the answer.
        /// </summary>
        public static void CheckInfoNotiBoard(MonoBehaviour runner, bool forceNew)
        {
            m_isNewNotiBoard = false;
            if (IsServiceOff || runner == null)
                return;

            string checkUrl = LocalDataContainer.NotiBoardCheckUrl;
            if (string.IsNullOrEmpty(checkUrl))
                return;

            runner.StartCoroutine(CheckNotiBoardCo(checkUrl, forceNew));
        }

        private static IEnumerator CheckNotiBoardCo(string checkUrl, bool forceNew)
        {
            using (WWW www = new WWW(checkUrl))
            {
                while (!www.isDone)
                    yield return null;

                if (!string.IsNullOrEmpty(www.error))
                {
                    Debug.LogWarning("notice board check error : " + www.error);
                    yield break;
                }

                long stamp;
                if (!long.TryParse(www.text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out stamp))
                    yield break;

                m_latestNotiBoardStamp = stamp;
                m_isNewNotiBoard = forceNew || stamp > LocalDataContainer.NotiBoardLastStamp;
            }
        }

        /// <summary>
        /// The board has been opened: what it showed is no longer new.
        /// </summary>
        public static void DisableIsNewNotiBoard(MonoBehaviour runner)
        {
            m_isNewNotiBoard = false;
            if (m_latestNotiBoardStamp > LocalDataContainer.NotiBoardLastStamp)
            {
                LocalDataContainer.NotiBoardLastStamp = m_latestNotiBoardStamp;
                LocalDataContainer.SaveData();
            }
        }

        /// <summary>
        /// Reports a cross-promotion mission as done, once per install: the install at the first
        /// start, the nickname once a knightage has been made. No cross-promotion service address
        /// is configured, so nothing is sent and the counts stay unsent.
        /// </summary>
        public static void SendCrossPromotionComplete(MonoBehaviour runner, long userID, CrossPromotionMissionId missionId)
        {
            if (IsServiceOff || runner == null)
                return;

            switch (missionId)
            {
                case CrossPromotionMissionId.Install:
                    if (LocalDataContainer.CrossPromotionInstallSendCnt > 0)
                        return;
                    break;
                case CrossPromotionMissionId.Nick:
                    if (!IsKnightCreateDialog || LocalDataContainer.CrossPromotionNickSendCnt > 0)
                        return;
                    break;
            }

            Debug.Log(string.Format("cross promotion {0} of {1}: no service to send to", missionId, userID));
        }

        /// <summary>
        /// The two-letter code of the device's region, empty when it has none.
        /// </summary>
        public static string GetSystemCountryIsoCode()
        {
            try
            {
                return new RegionInfo(CultureInfo.CurrentCulture.Name).TwoLetterISORegionName;
            }
            catch (System.ArgumentException)
            {
                return string.Empty;
            }
        }
    }
}
