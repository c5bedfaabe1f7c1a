/*
 * Shows a short timed notice when the engine flags halidom info and a hall-of-fame event is
 * active, then moves on to LevelupState.
 */
using Assets.Script.Engine;
public class HalidomState : InnerState
{
    private bool m_isDone;

    public HalidomState()
    {
    }

    public void Start(VillageHUDScene owner)
    {
        if (Assets.Script.Engine.Engine.Instance.IsShowHalidomInfo)
        {
            CheckHalidomState();
        }
        else
        {
            m_isDone = true;
        }
    }

    private void CheckHalidomState()
    {
        var eventInfo = Assets.Script.Engine.Engine.Instance.EventInfoManager.GetActivatedHallOfFameInfo();
        if (eventInfo != null)
        {
            // The notice uses the timer close type with a time of 1.5, and its destroy callback
            // ends the state.
            Assets.Script.Engine.Engine.Instance.UIContainer.CreateBlessNotice(
                false, 
                UIStringDatas.GetStringData(UIStringDatas.StringData.RankingBlessActiveBuffNotice),
                OnDestroy,
                string.Empty,
                NoticeWindow.CloseType.Timer,
                1.5f);
        }
        else
        {
            m_isDone = true;
        }
        // Cleared after the check whether or not a notice appeared, so the notice shows at most
        // once each time the flag is set.
        Assets.Script.Engine.Engine.Instance.IsShowHalidomInfo = false;
    }

    private void OnDestroy()
    {
        m_isDone = true;
    }

    public void End(VillageHUDScene owner)
    {
    }

    public bool Update(VillageHUDScene owner)
    {
        return !m_isDone;
    }

    public InnerState GetNextState()
    {
        return new LevelupState();
    }
}
