/*
 * Shows one dialog description per Next event as a notice on the combat HUD, stepping through
 * m_DialogTable in order.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Script.Engine;

public class MainMissionDescriptEventReciver : AbstractTriggerEventReceiver 
{
    [SerializeField]
    protected float m_DelayTime;
    [SerializeField]
    protected List<int> m_DialogTable = new List<int>();

    /// <summary>
    /// Starts at -1 so the first Next event shows entry 0.
    /// </summary>
    protected int m_nIndex = -1;

    protected override void AwakeImpl()
    {

    }

    public override void TriggerActivate(CreatureScript activator, GameObject trigger, int eventIndex)
    {
        // The index advances before the condition check, so every event moves it forward, even one
        // received while not Activated.
        IncreaseIndex(eventIndex);
        if (CheckCondition() == false)
            return;

        var combatScene = Engine.Instance.UIContainer.GetComponentInChildren<CombatHUDScene>(true);
        if (combatScene != null)
        {
            int iDialogID = m_DialogTable[m_nIndex];
            var dialogInfo = Assets.Script.Engine.DialogTable.Get(iDialogID);
            if (dialogInfo != null)
            {
                // The display time is kept at 0.1 seconds or more, whatever m_DelayTime holds.
                combatScene.setNoticeLabel(dialogInfo.Desc, string.Empty, Mathf.Max(0.1f,m_DelayTime));
            }
        }
    }

    protected override string[] GetEventNames()
    {
        return new string[] { "Next" };
    }

    protected bool CheckCondition()
    {
        if (Activated == false)
            return false;

        // Once the index passes the last table entry, later events show nothing.
        if (m_nIndex >= m_DialogTable.Count)
            return false;
        return true;
    }

    protected void IncreaseIndex(int eventIndex)
    {
        m_nIndex++;
    }
}
