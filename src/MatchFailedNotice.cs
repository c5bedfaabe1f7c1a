/*
 * Tells the player a guild warfare match was cancelled when the engine's IsMatchFailed flag is
 * set. It waits for the dialog to close before going to EventAttendState.
 */
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets;
public class MatchFailedNotice : InnerState
{
    private bool m_isDone;

    public MatchFailedNotice()
    {
    }

    public void Start(VillageHUDScene owner)
    {
        if(Assets.Script.Engine.Engine.Instance.IsMatchFailed)
        {
            string title = UIStringDatas.GetStringData(UIStringDatas.StringData.Notice);
            string btn = UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm);
            string message = UIStringDatas.GetStringData(UIStringDatas.StringData.GuildWarfareMatchCancelNotice);

            Assets.Script.Engine.Engine.Instance.UIContainer.CreateNoticeDialog(
                  0,
                  title,
                  btn,
                  message,
                  OnClose,
                  -1,
                  string.Empty);
        }
        else
        {
            m_isDone = true;
        }
    }

    public void End(VillageHUDScene owner)
    {
        // Cleared in End rather than Start, so the flag stays set while the notice is open and is
        // reset on leaving whether or not a notice was shown.
        Assets.Script.Engine.Engine.Instance.IsMatchFailed = false;
    }

    public bool Update(VillageHUDScene owner)
    {
        return !m_isDone;
    }

    public InnerState GetNextState()
    {
        return new EventAttendState();
    }

    private void OnClose()
    {
        m_isDone = true;
    }
}
