/*
 * Turns a press of a skill button into a skill use by the player. The button type picks which
 * mapped skill index is used, a level check can drop the press, and the rest is left to the
 * player's Skill call; release, double click and the per-frame update do nothing.
 */
namespace Assets.Script.Engine
{
    /// <summary>
    /// 스킬 버튼 (Skill1, Skill2). 누르면 플레이어가 버튼에 묶인 스킬(ButtonMapping)을 쓴다; 레벨,
    /// 사용 횟수, 쿨타임 검사는 CreatureScript.Skill이 한다.
    /// </summary>
    public class SkillButton : IActionButton
    {
        private readonly CombatButtonType m_buttonType;

        public SkillButton(CombatButtonType buttonType)
        {
            m_buttonType = buttonType;
        }

        public void Update()
        {
        }

        public void OnButtonDown()
        {
            if (Engine.Instance.UserControlHalt.Halt)
            {
                return;
            }

            CreatureScript player = Engine.Instance.Player;
            // Any button type other than Skill2 reads the Skill1 slot.
            int skillIndex = (m_buttonType == CombatButtonType.Skill2) ? player.ButtonMapping.Skill2 : player.ButtonMapping.Skill1;

            int requiredLevel;
            if (player.CheckSkillRequireLevel(m_buttonType, skillIndex, out requiredLevel) == false)
            {
                return;
            }

            player.Skill(skillIndex, m_buttonType);
        }

        public void OnButtonUp()
        {
        }

        public void OnButtonDoubleClick()
        {
        }
    }
}
