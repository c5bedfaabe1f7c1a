/*
 * Grants the player a temporary offence and defence bonus when "Adjust value" fires and withdraws
 * it when "Nullify value" fires. The bonus lives in the two handles returned by AddIntAppend, and
 * disposing a handle removes its contribution. The handles are therefore the only link between the
 * two events.
 */
using Assets.Script.Engine;
using UnityEngine;
using Engine = Assets.Script.Engine;

public class OffenceDefenceEventReceiver : AbstractTriggerEventReceiver
{
    /// <summary>
    /// These are read when "Adjust value" fires; later edits take effect only on the next firing.
    /// </summary>
    public int m_addtionalOffence;
    public int m_addtionalDefence;
    
    private IAttachValueHandle m_addtionalOffenceHandle;
    private IAttachValueHandle m_addtionalDefenceHandle;

    protected override void AwakeImpl()
    {
    }

    public override void TriggerActivate(Engine.CreatureScript activator, GameObject trigger, int eventIndex)
    {
        switch (eventIndex)
        {
            case 0:
                // Firing "Adjust value" twice disposes the earlier handles before replacing them,
                // so "Nullify value" removes every bonus.
                if (m_addtionalOffenceHandle != null)
                {
                    m_addtionalOffenceHandle.Dispose();
                }
                if (m_addtionalDefenceHandle != null)
                {
                    m_addtionalDefenceHandle.Dispose();
                }
                // The bonus goes to whichever player the engine holds at the moment of firing.
                m_addtionalOffenceHandle = Engine.Engine.Instance.Player.Stat.TotalOffence.AddIntAppend(m_addtionalOffence);
                m_addtionalDefenceHandle = Engine.Engine.Instance.Player.Stat.TotalDefence.AddIntAppend(m_addtionalDefence);
                break;

            case 1:

                // Clearing the fields after disposal stops a second "Nullify value" from disposing
                // the same handles again.
                if (m_addtionalOffenceHandle != null)
                {
                    m_addtionalOffenceHandle.Dispose();
                    m_addtionalOffenceHandle = null;
                }

                if (m_addtionalDefenceHandle != null)
                {
                    m_addtionalDefenceHandle.Dispose();
                    m_addtionalDefenceHandle = null;
                }

                break;
        }
    }

    protected override string[] GetEventNames()
    {
        return new string[] { "Adjust value", "Nullify value" };
    }
}
