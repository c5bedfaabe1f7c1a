/*
 * Owns the combat HUD's buttons and routes press and release callbacks from CombatHUDScene to them
 * by CombatButtonType. The constructor builds the buttons before registering the callbacks, so a
 * callback never reaches an unset field. Update has to be called regularly to tick every button,
 * and Refresh forces the attack and guard buttons into their released state.
 */
using UnityEngine;

namespace Assets.Script.Engine
{
    public class CombatButtonHandler
    {
        public CombatButtonHandler(CombatHUDScene uiCombatScene)
        {
            this.CreateButtons(uiCombatScene);

            uiCombatScene.SetPressButtonAction(this.OnPress);
            uiCombatScene.SetReleaseButtonAction(this.OnRelease);
        }

        /// <summary>
        /// Skill slot three is a NullButton. Update ticks it, but no CombatButtonType maps to it,
        /// so it never receives a press or a release.
        /// </summary>
        private void CreateButtons(CombatHUDScene uiCombatScene)
        {
            m_normalAttackButton = new AttackButton();
            m_skillButton0 = new SkillButton(CombatButtonType.Skill1);
            m_skillButton1 = new SkillButton(CombatButtonType.Skill2);
            m_skillButton2 = new NullButton();
            m_guardButton = new GuardButton();
            m_actionButton = new ActionButton(uiCombatScene);
            m_commandButton = new CommandButton(uiCombatScene);
            m_supportSkillButton = new SupportSkillButton(uiCombatScene);
        }

        ///////////////////////////////////////////////////////////////////////////////
        // UIEventMessage handlers

        private void OnItem1Clicked()
        {
            Engine.Instance.InventoryManager.UseHpPotion();
        }

        /// <summary>
        /// Button types with no case here are ignored; each mapped type reaches exactly one button.
        /// </summary>
        private void OnPress(CombatButtonType buttonType)
        {
            switch (buttonType)
            {
                case CombatButtonType.NormalAttack:
                    m_normalAttackButton.OnButtonDown();
                    break;
                case CombatButtonType.Action:
                    m_actionButton.OnButtonDown();
                    break;
                case CombatButtonType.Command:
                    m_commandButton.OnButtonDown();
                    break;
                case CombatButtonType.Guard:
                    m_guardButton.OnButtonDown();
                    break;
                case CombatButtonType.Skill1:
                    m_skillButton0.OnButtonDown();
                    break;
                case CombatButtonType.Skill2:
                    m_skillButton1.OnButtonDown();
                    break;
                case CombatButtonType.SupportSkill:
                    m_supportSkillButton.OnButtonDown();
                    break;
            }
        }

        /// <summary>
        /// Mirrors OnPress case for case, so every button that can be pressed also receives its
        /// release.
        /// </summary>
        private void OnRelease(CombatButtonType buttonType)
        {
            switch (buttonType)
            {
                case CombatButtonType.NormalAttack:
                    m_normalAttackButton.OnButtonUp();
                    break;
                case CombatButtonType.Action:
                    m_actionButton.OnButtonUp();
                    break;
                case CombatButtonType.Command:
                    m_commandButton.OnButtonUp();
                    break;
                case CombatButtonType.Guard:
                    m_guardButton.OnButtonUp();
                    break;
                case CombatButtonType.Skill1:
                    m_skillButton0.OnButtonUp();
                    break;
                case CombatButtonType.Skill2:
                    m_skillButton1.OnButtonUp();
                    break;
                case CombatButtonType.SupportSkill:
                    m_supportSkillButton.OnButtonUp();
                    break;
            }
        }

        /// <summary>
        /// Ticks all eight buttons in a fixed order, including the NullButton slot that input never
        /// reaches.
        /// </summary>
        public void Update()
        {
            m_normalAttackButton.Update();
            m_skillButton0.Update();
            m_skillButton1.Update();
            m_skillButton2.Update();
            m_guardButton.Update();
            m_actionButton.Update();
            m_commandButton.Update();
            m_supportSkillButton.Update();
        }

        /// <summary>
        /// Only attack and guard are sent OnButtonUp, ending whatever hold state those two keep;
        /// the other buttons are left as they are.
        /// </summary>
        public void Refresh()
        {
            m_normalAttackButton.OnButtonUp();
            m_guardButton.OnButtonUp();
        }

        /// <summary>
        /// Assigned only in CreateButtons; the handler keeps no other state.
        /// </summary>
        IActionButton m_normalAttackButton;
        IActionButton m_skillButton0;
        IActionButton m_actionButton;
        IActionButton m_skillButton1;
        IActionButton m_skillButton2;
        IActionButton m_commandButton;
        IActionButton m_guardButton;
        IActionButton m_supportSkillButton;
    }
}
