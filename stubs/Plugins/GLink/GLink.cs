// Stands in for the cafe community SDK's GLink: no community can be opened here, each call is only logged.
using UnityEngine;

/// <summary>
/// Widget, home and post calls only log and setting calls do nothing, where the SDK opens community
/// screens.
/// </summary>
public class GLink : IGLink
{
    private static GLink s_instance;

    private string m_gameUserId;

    public static IGLink sharedInstance()
    {
        if (s_instance == null)
        {
            s_instance = new GLink();
        }
        return s_instance;
    }

    public void syncGameUserId(string gameUserId)
    {
        m_gameUserId = gameUserId;
    }

    public void setUseWidgetScreenShot(bool useScreenShot)
    {
    }

    public void setUseWidgetVideoRecord(bool useVideoRecord)
    {
    }

    public void setShowWidgetWhenUnloadSDK(bool showWidget)
    {
    }

    public void startWidget()
    {
        Debug.Log("GLink: community widget not shown (cafe " + GLinkConfig.CafeId + ", user " + m_gameUserId + ")");
    }

    public void executeHome()
    {
        Debug.Log("GLink: community home not opened (cafe " + GLinkConfig.CafeId + ", user " + m_gameUserId + ")");
    }

    public void executeArticlePostWithImage(string imageUri)
    {
        Debug.Log("GLink: article with image " + imageUri + " not posted");
    }
}
