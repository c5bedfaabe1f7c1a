/*
 * Shows the event attendance dialogs queued in engine.EventAttendInfos, choosing the dialog by
 * event type. AttendEventStart takes the first entry and stores the rest back into the engine.
 * Each dialog's close callback runs CheckStart again, so the queue drains one dialog per close
 * until it is empty. The right menu is hidden when this state starts.
 */
using System.Collections.Generic;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets;

public class EventAttendState : InnerState
{
    private bool m_isDone;
    private VillageHUDScene m_owner;

    public void Start(VillageHUDScene owner)
    {
        m_owner = owner;
        CheckStart (owner);
        m_owner.RightMenuVisibleMode (false, 0.3f);
    }

    private void CheckStart(VillageHUDScene owner)
    {
        IEngine engine = Assets.Script.Engine.Engine.Instance;

        if (HasEventAttend (engine))
        {
            AttendEventStart(owner, engine);
        }
        else
        {
            m_isDone = true;
        }
    }

    private static bool HasEventAttend (IEngine engine)
    {
        return engine.EventAttendInfos != null && engine.EventAttendInfos.Length > 0;
    }

    private void AttendEventStart(VillageHUDScene owner, IEngine engine)
    {
        // Pops the head of the queue. With three entries, the first is shown and a two-entry array
        // replaces the queue, so the next close shows the second.
        List<AuthorizeConfirmPacket.AttendInfo> infos = new List<AuthorizeConfirmPacket.AttendInfo>();
        AuthorizeConfirmPacket.AttendInfo attend = engine.EventAttendInfos[0];
        for (int i = 1; i < engine.EventAttendInfos.Length; i++)
        {
            infos.Add (engine.EventAttendInfos[i]);
        }
        engine.EventAttendInfos = infos.ToArray ();
        if (attend.EventType == AuthorizeConfirmPacket.EventType.Package)
        {
            // On the iOS review server type, package purchase events get no dialog. Calling
            // OnClose directly moves on to the next entry.
            if (Assets.Script.Engine.Engine.ServerType == ServerLibrary.Packets.LoginConfirmPacket.ServerTypeEnum.IosReview)
            {
                OnClose();
                return;
            }
            Assets.Script.Engine.Engine.Instance.UIContainer.CreateAttendPurchaseDialog(
                attend, true, OnClose);
        }
        else if (attend.EventType == AuthorizeConfirmPacket.EventType.NewUser)
        {
            Assets.Script.Engine.Engine.Instance.UIContainer.CreateAttendNewUserEventDialog(
                attend, OnClose);
        }
        else
        {
            Assets.Script.Engine.Engine.Instance.UIContainer.CreateAttendEventDialog(
                attend, OnClose);
        }
    }

    private void OnClose()
    {
        CheckStart (m_owner);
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
        return new AttendState();
    }
}
