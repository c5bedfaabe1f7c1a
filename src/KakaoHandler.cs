/*
 * Calls static Java methods on the class named by TARGET_CLASS_NAME, creating a new class handle
 * per call. Off Android every call reports success: Login, Logout, Unlink and HasActiveSession
 * return true, while GetAccessToken returns an empty string.
 */
using UnityEngine;

public static class KakaoHandler
{
    private const string TARGET_CLASS_NAME = "com.pelvedex.lostk.KakaoHandler";

    public static bool Login()
    {
        return call("login");
    }

    public static bool CanUseKakao
    {
        // Requires Android and Config.LoginState equal to 2. The other methods do not check this
        // flag themselves.
        get { return Application.platform == RuntimePlatform.Android && Config.LoginState == 2; }
    }
    

    public static string GetAccessToken()
    {
        if (Application.platform == RuntimePlatform.Android){
            using (AndroidJavaClass cls = new AndroidJavaClass(TARGET_CLASS_NAME)) {
                return cls.CallStatic<string>("getAccessToken");
            }
        }

        return string.Empty;
    }

    public static bool HasActiveSession()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass cls = new AndroidJavaClass(TARGET_CLASS_NAME))
            {
                return cls.CallStatic<bool>("hasActiveSession");
            }
        }

        return true;
    }

    public static bool Logout()
    {
        return call("logout");
    }

    public static bool Unlink()
    {
        return call("unlink");
    }

    static bool call(string methodName)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass cls = new AndroidJavaClass(TARGET_CLASS_NAME))
            {
                return cls.CallStatic<bool>(methodName);
            }
        }

        return true;
    }
}
