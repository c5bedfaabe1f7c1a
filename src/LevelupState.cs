/*
 * Shows a level-up notice when the player's level is above the level the engine recorded earlier,
 * then moves to HiddenMissionState.
 */
using Assets.Script.Engine;

public class LevelupState : InnerState
{
    private bool m_isDone;

    public LevelupState()
    {

    }

    public void Start(VillageHUDScene owner)
    {
        var engine = Assets.Script.Engine.Engine.Instance;
        // An invalid old level leaves nothing to compare, so no notice is shown.
        if (Assets.Script.Engine.Engine.Instance.PlayerOldLevel == ServerLibrary.Packets.Level.Invalid)
        {
            m_isDone = true ;
            return;
        }
        // An equal or lower level ends the state at once. For example, with old level 5 and
        // current level 6, the notice shows level 6.
        if (engine.PlayerInfo.Level > Assets.Script.Engine.Engine.Instance.PlayerOldLevel)
        {
            Assets.Script.Engine.Engine.Instance.UIContainer.CreateLevelupNoticeDialog(engine.PlayerInfo.Level.RawValue, OnCloseEvent, false);
        }
        else
        {
            m_isDone = true;
        }
    }

    private void OnCloseEvent()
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
        return new HiddenMissionState();
    }
}
