/// <summary>
/// Title, subtitle and background image of an event attendance table.
/// </summary>
public class EventAttendTitleInfo
{
    public string m_title;
    public string m_subTitle;
    public string m_backGroundURL;

    public EventAttendTitleInfo(string title, string subTitle, string backGroundURL)
    {
        m_title = title;
        m_subTitle = subTitle;
        m_backGroundURL = backGroundURL;
    }
}
