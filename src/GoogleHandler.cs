/*
 * Calls Java methods on the current Android activity. Each public method names a Java method and
 * passes its arguments through the call helpers. On any other platform nothing is called:
 * value-returning methods give the type's default (0, false or null) and void methods do nothing.
 */
using UnityEngine;

public static class GoogleHandler
{
    public static bool CanUseGoogle
    {
        get { return Application.platform == RuntimePlatform.Android ; }
    }

    public static void SetActivateReceiver(bool _isActive)
    {
        call("setActivateReceiver", new object[] { _isActive });
    }

    public static int GetCurrentNetworkType()
    {
        return call<int>("getCurrentNetworkType");
    }

    public static string GetMobileNetworkType()
    {
        return call<string>("getMobileNetworkType");
    }

    public static int GetNetworkLevel()
    {
        return call<int>("getNetworkLevel");
    }
    
    public static bool IsNetworkConnected()
    {
        return call<bool>("isNetworkConnected");
    }

    public static string GetPushToken()
    {
        return call<string>("getGCMToken");
    }

    public static void GetPermission()
    {
        call("getPermission");
    }

    public static void AddLocalPush( LocalPushType _type, int _remainSec, string _title, string _msg )
    {
        // The enum is sent as its int value, so the Java method must take an int in that position.
        call("addLocalPush", new object[] { (int)_type, _remainSec, _title, _msg } );
    }

    public static void CancelLocalPush(LocalPushType _type)
    {
	    call("cancelLocalPush", new object[] { (int)_type } );
    }

    public static string GetSystemCountryIsoCode()
    {
        return call<string>("getCountryIsoCode");
    }

    public static string GetAdvertisingId()
    {
        return call<string>("GetGoogleAdId");
    }

    /// <summary>
    /// Looks up the activity through UnityPlayer.currentActivity on every call and disposes both
    /// Java references afterwards. args is passed as the Java argument list, so its count and types
    /// must match the Java method's signature.
    /// </summary>
    static T call<T>(string methodName, params object[] args)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass uPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject activity = uPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    return activity.Call<T>(methodName, args);
                }
            }
        }
        // The non-Android fallback; for example, GetNetworkLevel gives 0 and GetPushToken gives
        // null.
        return default(T);
    }

    static void call(string methodName, params object[] args)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass uPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject activity = uPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    activity.Call(methodName, args);
                }
            }
        }
    }
}
