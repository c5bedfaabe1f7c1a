// Stands in for the Unity engine: UnityEngine.Social. No social platform is signed in: reports fail.
using System;

namespace UnityEngine
{
    public static class Social
    {
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (callback != null) callback(false);
        }
    }
}
