using Assets.Script.Engine;

/// <summary>
/// The last notice of the village arrival: shows the event mission dialog and waits until it is
/// closed. Nothing follows it.
/// </summary>
public class EventMission : InnerState
{
    private bool m_showing;

    public void Start(VillageHUDScene owner)
    {
        m_showing = true;
        owner.EventMissionShow(() => m_showing = false);
    }

    public void End(VillageHUDScene owner)
    {
    }

    public bool Update(VillageHUDScene owner)
    {
        return m_showing;
    }

    public InnerState GetNextState()
    {
        return null;
    }
}
