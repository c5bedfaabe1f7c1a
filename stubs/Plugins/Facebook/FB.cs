// Stands in for the Facebook SDK's Facebook.Unity.FB: it initialises, nobody can sign in, and app events are only logged.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    /// <summary>
    /// Sign-in fails at once with an error result, and app events and purchases are only logged,
    /// where the Facebook SDK would show a login dialog and send them.
    /// </summary>
    public static class FB
    {
        private static bool s_isInitialized;

        public static bool IsInitialized
        {
            get { return s_isInitialized; }
        }

        /// <summary>
        /// Always false: there is no Facebook sign-in here.
        /// </summary>
        public static bool IsLoggedIn
        {
            get { return false; }
        }

        public static void Init(Action onInitComplete)
        {
            s_isInitialized = true;
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        public static void ActivateApp()
        {
            Debug.Log("FB: app activated (not sent)");
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, Action<IResult> callback)
        {
            Debug.Log("FB: sign-in is not available, nobody is signed in");
            if (callback != null)
            {
                callback(new FailedResult("Facebook sign-in is not available"));
            }
        }

        public static void LogOut()
        {
        }

        public static void LogPurchase(float logPurchase, string currency, Dictionary<string, object> parameters)
        {
            Debug.Log(string.Format("FB: purchase event {0} {1} (not sent)", logPurchase, currency));
        }

        private class FailedResult : IResult
        {
            public FailedResult(string error)
            {
                Error = error;
            }

            public string Error { get; private set; }

            public bool Cancelled
            {
                get { return false; }
            }

            public string RawResult
            {
                get { return string.Empty; }
            }
        }
    }
}
