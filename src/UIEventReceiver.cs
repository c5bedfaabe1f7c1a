/*
 * Turns trigger events into changes on the combat HUD. The event names are the UIEventList member
 * names, so the incoming index is cast straight back to the enum and dispatched in one switch.
 * Most entries enable, disable, show or hide one CombatButtonType on the CombatHUDScene found
 * under the UI container. Other entries toggle the engine's move lock, lock or unlock hiding of
 * the move indicator through a static handle, tag the action button through IdentifierOnEvent, or
 * show the room name after m_delay seconds. If no CombatHUDScene is found, the event does nothing.
 */
using UnityEngine;
using System.Collections;
using Assets.Script.Engine;
using Assets.Script;


public class UIEventReceiver : AbstractTriggerEventReceiver
{
    /// <summary>
    /// Member order is the event index contract. GetEventNames returns these names in value order,
    /// so inserting, removing or reordering a member changes which action an existing index maps
    /// to.
    /// </summary>
    private enum UIEventList
    {
        DisplayRoomName,    // 전투방의 이름을 표시한다.

        AutoPlayButtonActivate,     // 자동전투 버튼을 활성화 시킨다.
        AutoPlayButtonDeactivate,   // 자동전투 버튼을 비활성화 시킨다.
        AutoPlayButtonVisible,      // 자동전투 버튼을 보이게 한다.
        AutoPlayButtonInvisible,    // 자동전투 버튼을 감춘다.

        /// <summary>
        /// The pad entries map to CombatButtonType.VirtualPad and only change its visibility; there
        /// is no enable or disable event for it.
        /// </summary>
        PadPlayButtonVisible,
        PadPlayButtonInvisible,
        
        AttackButtonActivate,       // 공격 버튼을 활성화 시킨다.
        AttackButtonDeactivate,     // 공격 버튼을 비활성화 시킨다.
        AttackButtonVisible,        // 공격 버튼을 보이게 한다.
        AttackButtonInvisible,      // 공격 버튼을 감춘다.

        Skill1ButtonActivate,       // 스킬1 버튼을 활성화 시킨다.
        Skill1ButtonDeactivate,     // 스킬1 버튼을 비활성화 시킨다.
        Skill1ButtonVisible,        // 스킬1 버튼을 보이게 한다.
        Skill1ButtonInvisible,      // 스킬1 버튼을 감춘다.

        Skill2ButtonActivate,       // 스킬2 버튼을 활성화 시킨다.
        Skill2ButtonDeactivate,     // 스킬2 버튼을 비활성화 시킨다.
        Skill2ButtonVisible,        // 스킬2 버튼을 보이게 한다.
        Skill2ButtonInvisible,      // 스킬2 버튼을 감춘다.

        CommandButtonActivate,      // 커맨드 버튼을 활성화 시킨다.
        CommandButtonDeactivate,    // 커맨드 버튼을 비활성화 시킨다.
        CommandButtonVisible,       // 커맨드 버튼을 보이게 한다.
        CommandButtonInvisible,     // 커맨드 버튼을 감춘다.

        ActionButtonActivate,       // 액션 버튼을 활성화 시킨다.
        ActionButtonDeactivate,     // 액션 버튼을 비활성화 시킨다.
        ActionButtonVisible,        // 액션 버튼을 보이게 한다.
        ActionButtonInvisible,      // 액션 버튼을 감춘다.
       
        GuardButtonActivate,        // 가드 버튼을 활성화 시킨다.
        GuardButtonDeactivate,      // 가드 버튼을 비활성화 시킨다.
        GuardButtonVisible,         // 가드 버튼을 보이게 한다.
        GuardButtonInvisible,       // 가드 버튼을 감춘다.

        EventButtonActivate,        // 이벤트 버튼을 활성화 시킨다.
        EventButtonDeactivate,      // 이벤트 버튼을 비활성화 시킨다.
        EventButtonVisible,         // 이벤트 버튼을 보이게 한다.
        EventButtonInvisible,       // 이벤트 버튼을 감춘다.

        GoIndicatorActivate,        // 고 인디케이터 버튼을 활성화 시킨다.
        GoIndicatorDeactivate,      // 고 인디케이터 버튼을 비활성화 시킨다.

        ShowBIDialog,
        
        SupportSkillButtonActivate, // 어시스턴스 버튼을 활성화 시킨다.
        SupportSkillButtonDeactivate, // 어시스턴스 버튼을 비활성화 시킨다.
        SupportSkillButtonVisible, // 어시스턴스 버튼을 보이게 한다.
        SupportSkillButtonInvisible, // 어시스턴스 버튼을 감춘다.

        /// <summary>
        /// The move entries change an engine flag instead of a HUD button.
        /// </summary>
        MoveActivate,  // 이동가능 시킨다.
        MoveDeactivate, // 이동을 불가능 시킨다.

        MissionLabelVisible,
        MissionLabelInvisible,


        /// <summary>
        /// This entry calls IdentifierOnEvent on the action button rather than changing its enable
        /// state or visibility.
        /// </summary>
        ActionButtonIdentifierOnEvent,      // 액션버튼의 액티비버튼을 기준으로 식별자를 붙인다.
    }

    // 지연시간
    public float m_delay;
    // BI 다이얼로그 활성(천천히 팝업)
    public float m_biShowInterpolationTime;

    // 화면창의 인디케이터 이벤트 가드 처리 변수
    private static Handle g_indicatorHideLockHandle = null;

    protected override void AwakeImpl()
    {
    }

    public override void TriggerActivate(CreatureScript activator, GameObject trigger, int eventIndex)
    {
        // The HUD is looked up again on every event. If none is found under the UI container,
        // every event is dropped, including the room name and move events, which do not otherwise
        // use the HUD.
        CombatHUDScene combatHUDScene = Engine.Instance.UIContainer.GetComponentInChildren<CombatHUDScene>();
        if (combatHUDScene == null)
        {
            return;
        }

        // eventIndex selects from the names given by GetEventNames, so the cast yields the
        // matching member. For example, index 0 is DisplayRoomName and index 1 is
        // AutoPlayButtonActivate.
        UIEventList eventEnum = (UIEventList)eventIndex;

        switch (eventEnum)
        {
            case UIEventList.DisplayRoomName:
                // The delay runs as a coroutine on this component, so the room name appears
                // m_delay seconds later only if this GameObject stays active that long.
                StartCoroutine(this.DisplayRoomName());
                break;
            // Each Activate/Deactivate pair maps to SetButtonEnable, and each Visible/Invisible
            // pair maps to SetButtonVisible, for the same button type.
            case UIEventList.AutoPlayButtonActivate:
                combatHUDScene.SetButtonEnable(CombatButtonType.AutoPlay, true);
                break;
            case UIEventList.AutoPlayButtonDeactivate:
                combatHUDScene.SetButtonEnable(CombatButtonType.AutoPlay, false);
                break;
            case UIEventList.AutoPlayButtonVisible:
                combatHUDScene.SetButtonVisible(CombatButtonType.AutoPlay, true);
                break;
            case UIEventList.AutoPlayButtonInvisible:
                combatHUDScene.SetButtonVisible(CombatButtonType.AutoPlay, false);
                break;
            case UIEventList.PadPlayButtonVisible:
                combatHUDScene.SetButtonVisible(CombatButtonType.VirtualPad, true);
                break;
            case UIEventList.PadPlayButtonInvisible:
                combatHUDScene.SetButtonVisible(CombatButtonType.VirtualPad, false);
                break;
            case UIEventList.AttackButtonActivate:
                combatHUDScene.SetButtonEnable(CombatButtonType.NormalAttack, true);
                break;
            case UIEventList.AttackButtonDeactivate:
                combatHUDScene.SetButtonEnable(CombatButtonType.NormalAttack, false);
                break;
            case UIEventList.AttackButtonVisible:
                combatHUDScene.SetButtonVisible(CombatButtonType.NormalAttack, true);
                break;
            case UIEventList.AttackButtonInvisible:
                combatHUDScene.SetButtonVisible(CombatButtonType.NormalAttack, false);
                break;
            case UIEventList.CommandButtonActivate:
                combatHUDScene.SetButtonEnable(CombatButtonType.Command, true);
                break;
            case UIEventList.CommandButtonDeactivate:
                combatHUDScene.SetButtonEnable(CombatButtonType.Command, false);
                break;
            case UIEventList.CommandButtonVisible:
                combatHUDScene.SetButtonVisible(CombatButtonType.Command, true);
                break;
            case UIEventList.CommandButtonInvisible:
                combatHUDScene.SetButtonVisible(CombatButtonType.Command, false);
                break;
            case UIEventList.ActionButtonActivate:
                combatHUDScene.SetButtonEnable(CombatButtonType.Action, true);
                break;
            case UIEventList.ActionButtonDeactivate:
                combatHUDScene.SetButtonEnable(CombatButtonType.Action, false);
                break;
            case UIEventList.ActionButtonVisible:
                combatHUDScene.SetButtonVisible(CombatButtonType.Action, true);
                break;
            case UIEventList.ActionButtonInvisible:
                combatHUDScene.SetButtonVisible(CombatButtonType.Action, false);
                break;
            case UIEventList.GuardButtonActivate:
                combatHUDScene.SetButtonEnable(CombatButtonType.Guard, true);
                break;
            case UIEventList.GuardButtonDeactivate:
                combatHUDScene.SetButtonEnable(CombatButtonType.Guard, false);
                break;
            case UIEventList.GuardButtonVisible:
                combatHUDScene.SetButtonVisible(CombatButtonType.Guard, true);
                break;
            case UIEventList.GuardButtonInvisible:
                combatHUDScene.SetButtonVisible(CombatButtonType.Guard, false);
                break;
            case UIEventList.Skill1ButtonActivate:
                combatHUDScene.SetButtonEnable(CombatButtonType.Skill1, true);
                break;
            case UIEventList.Skill1ButtonDeactivate:
                combatHUDScene.SetButtonEnable(CombatButtonType.Skill1, false);
                break;
            case UIEventList.Skill1ButtonVisible:
                combatHUDScene.SetButtonVisible(CombatButtonType.Skill1, true);
                break;
            case UIEventList.Skill1ButtonInvisible:
                combatHUDScene.SetButtonVisible(CombatButtonType.Skill1, false);
                break;
            case UIEventList.Skill2ButtonActivate:
                combatHUDScene.SetButtonEnable(CombatButtonType.Skill2, true);
                break;
            case UIEventList.Skill2ButtonDeactivate:
                combatHUDScene.SetButtonEnable(CombatButtonType.Skill2, false);
                break;
            case UIEventList.Skill2ButtonVisible:
                combatHUDScene.SetButtonVisible(CombatButtonType.Skill2, true);
                break;
            case UIEventList.Skill2ButtonInvisible:
                combatHUDScene.SetButtonVisible(CombatButtonType.Skill2, false);
                break;
            case UIEventList.EventButtonActivate:
                combatHUDScene.SetButtonEnable(CombatButtonType.Event, true);
                break;
            case UIEventList.EventButtonDeactivate:
                combatHUDScene.SetButtonEnable(CombatButtonType.Event, false);
                break;
            case UIEventList.EventButtonVisible:
                combatHUDScene.SetButtonVisible(CombatButtonType.Event, true);
                break;
            case UIEventList.EventButtonInvisible:
                combatHUDScene.SetButtonVisible(CombatButtonType.Event, false);
                break;
            case UIEventList.GoIndicatorActivate:
                // The handle is static, so it is shared by every UIEventReceiver and outlives the
                // instance that took it. An activate from any receiver releases a lock taken by
                // another, and an activate with no lock held does nothing.
                if (g_indicatorHideLockHandle != null)
                {
                    combatHUDScene.MoveIndicatorInstance.UnlockHide(g_indicatorHideLockHandle);
                    g_indicatorHideLockHandle = null;
                }
                break;
            case UIEventList.GoIndicatorDeactivate:
                // Only one lock is taken while a handle is held. For example, Deactivate,
                // Deactivate, Activate leaves the indicator unlocked, because the second
                // Deactivate took no new lock.
                if (g_indicatorHideLockHandle == null)
                {
                    g_indicatorHideLockHandle = combatHUDScene.MoveIndicatorInstance.LockHide();
                }
                break;
            case UIEventList.SupportSkillButtonActivate:
                combatHUDScene.SetButtonEnable(CombatButtonType.SupportSkill, true);
                break;
            case UIEventList.SupportSkillButtonDeactivate:
                combatHUDScene.SetButtonEnable(CombatButtonType.SupportSkill, false);
                break;
            case UIEventList.SupportSkillButtonVisible:
                combatHUDScene.SetButtonVisible(CombatButtonType.SupportSkill, true);
                break;
            case UIEventList.SupportSkillButtonInvisible:
                combatHUDScene.SetButtonVisible(CombatButtonType.SupportSkill, false);
                break;
            case UIEventList.MoveActivate:
                // The engine flag is named for the blocked state: true means movement is off, so
                // MoveActivate clears it.
                Engine.Instance.MoveDeactivate = false;
                break;
            case UIEventList.MoveDeactivate:
                Engine.Instance.MoveDeactivate = true;
                break;
            case UIEventList.MissionLabelVisible:
                break;
            case UIEventList.MissionLabelInvisible:
                break;
            case UIEventList.ActionButtonIdentifierOnEvent:
                combatHUDScene.IdentifierOnEvent(CombatButtonType.Action);
                break;
        }
    }   

    // 현재 전투스팟의 이름을 표시하는 동작을 수행한다.
    private IEnumerator DisplayRoomName()
    {
        // WaitForSeconds counts scaled time, so while the time scale is zero the room name is not
        // shown.
        yield return new WaitForSeconds(m_delay);
        CombatUI.CreateRoomNameDisplay();
    }

    protected override string[] GetEventNames()
    {
        // The names come back in enum value order. That matches declaration order here, because no
        // member sets an explicit value.
        return System.Enum.GetNames(typeof(UIEventList));
    }
}
