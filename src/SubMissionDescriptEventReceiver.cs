/*
 * Shows a sub-mission description on the combat HUD's stage-info label, reusing the base class's
 * dialog list, index and condition check. Each firing first advances the index by the event, and
 * the label updates only if the condition then passes.
 */
using Assets.Script.Engine;
using UnityEngine;
using Engine = Assets.Script.Engine;

public class SubMissionDescriptEventReceiver : MainMissionDescriptEventReciver
{
    public override void TriggerActivate(Engine.CreatureScript activator, GameObject trigger, int eventIndex)
    {
        IncreaseIndex(eventIndex);

        if (!CheckCondition())
            return;

        // The true argument also searches inactive children, so a hidden HUD is still found.
        CombatHUDScene combatHud = Engine.Engine.Instance.UIContainer.GetComponentInChildren<CombatHUDScene>(true);

        if (combatHud != null)
        {
            int tableID = m_DialogTable[m_nIndex];
            DialogTable.DialogInfo dialogInfo = DialogTable.Get(tableID);

            // A dialog ID with no table entry leaves the label unchanged.
            if (dialogInfo != null)
                combatHud.SetStageInfoLabel(dialogInfo.Desc);
        }
    }
}
