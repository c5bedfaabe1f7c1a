/*
 * Shows the attendance reward dialog when the engine's AttendReward flag is set, and waits for it
 * to close before handing over to HalidomState.
 */
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets;

public class AttendState : InnerState
{
    private bool m_isDone;
    private VillageHUDScene m_owner;

    public void Start(VillageHUDScene owner)
    {
        m_owner = owner;
        CheckStart(m_owner);
    }

    private void CheckStart(VillageHUDScene owner)
    {
        IEngine engine = Assets.Script.Engine.Engine.Instance;

        if (engine.AttendReward)
        {
            AttendStart(owner);
        }
        else
        {
            m_isDone = true;
        }

        // The flag is cleared whether or not a dialog opened, so a later Start skips the dialog
        // until something sets AttendReward again.
        engine.AttendReward = false;
    }

    private void AttendStart(VillageHUDScene owner)
    {
        Assets.Script.Engine.Engine.Instance.UIContainer.CreateAttenDialog(true, OnClose);
    }

    private void OnClose()
    {
        m_isDone = true;
    }

    public void End(VillageHUDScene owner)
    {
        
    }

    public bool Update(VillageHUDScene owner)
    {
        // Returns true until the dialog's close callback sets m_isDone, or false at once when no
        // reward was pending.
        return !m_isDone;
    }

    public InnerState GetNextState()
    {
        return new HalidomState();
    }
}
