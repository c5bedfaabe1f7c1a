using System;
using UnityEngine;

namespace Assets.Script.Engine
{
    [Serializable]
    public class SkillRequireLevel
    {
        public int Skill01 = 0;
        public int Skill02 = 0;
        /// <summary>
        /// Applies only when the command skill index matches the normal command skill's ID.
        /// </summary>
        public int NormalCommandSkill = 0;
        /// <summary>
        /// Applies only when the command skill index matches the guard command skill's ID; the
        /// normal command check takes precedence if both IDs are equal.
        /// </summary>
        public int GuardCommandSkill = 0;

        public SkillRequireLevel()
        {
        }
    }

    public class CreatureSkillScript : MonoBehaviour
    {
        /// <summary>
        /// 기본 공격(공격 버튼)
        /// </summary>
        public AttackTable.Attack m_normalAttack = null;

        /// <summary>
        /// 반격기(가드 버튼)
        /// </summary>
        public AttackTable.Attack m_counterAttack = null;

        /// <summary>
        /// 버튼 타입-스킬 인덱스 매칭 테이블
        /// </summary>
        public AttackTable.ButtonMapping m_buttonMapping = null;

        /// <summary>
        /// 쿨타임
        /// </summary>
        public CoolTime m_coolTime = null;

        /// <summary>
        /// 일반 콤보
        /// </summary>
        public AttackTable.CommandSkillCondition m_normalCommandSkill = null;

        /// <summary>
        /// 가드 콤보
        /// </summary>
        public AttackTable.CommandSkillCondition m_guardCommandSkill = null;

        /// <summary>
        /// 다운 후 공격 가능 여부
        /// </summary>
        public bool m_useKnockdownCommandSkill = false;

        /// <summary>
        /// 다운 후 공격
        /// </summary>
        public AttackTable.CommandSkillCondition m_knockdownCommandSkill = null;

        public SkillRequireLevel m_skillRequireLevel;

        public AttackTable.Attack[] m_skills = null;        

        /// <summary>
        /// Throws if m_skills is null.
        /// </summary>
        public int SkillLength { get { return m_skills.Length; } }

        /// <summary>
        /// 사용 하려는 스킬이 요구하는 레벨이 공격자의 레벨보다 높으면 false를 리턴한다.
        /// </summary>
        /// <param name="level">공격자의 레벨</param>
        /// <param name="buttonType">공격 버튼</param>
        /// <param name="skillIndex">스킬 인덱스</param>
        /// <param name="requiredLevel">요구하는 레벨</param>
        /// <returns>공격자의 레벨이 요구 레벨보다 낮으면 실패(false)</returns>
		public bool CheckSkillRequireLevel(int level, CombatButtonType buttonType, int skillIndex, out int requiredLevel)
		{
            // Stays 0 for button types without a level rule and for command indices matching
            // neither command skill, and those cases return true.
            requiredLevel = 0;
			if (buttonType == CombatButtonType.Skill1)
			{
				requiredLevel = m_skillRequireLevel.Skill01;
				// Level equal to the requirement passes; with the default requirement 0, any level
				// of 0 or more passes.
				if (level < m_skillRequireLevel.Skill01)
				{
					return false;
				}
			}
			else if (buttonType == CombatButtonType.Skill2)
			{
				requiredLevel = m_skillRequireLevel.Skill02;
				if (level < m_skillRequireLevel.Skill02)
				{
					return false;
				}
			}
			else if (buttonType == CombatButtonType.Command)
			{
				// Both command conditions and m_skillRequireLevel must be assigned here; a null
				// one throws instead of returning false.
				if (skillIndex == m_normalCommandSkill.CommandSkillID)
				{
					requiredLevel = m_skillRequireLevel.NormalCommandSkill;
					if (level < m_skillRequireLevel.NormalCommandSkill)
					{
						return false;
					}
				}
                else if (skillIndex == m_guardCommandSkill.CommandSkillID)
				{
					requiredLevel = m_skillRequireLevel.GuardCommandSkill;
					if (level < m_skillRequireLevel.GuardCommandSkill)
					{
						return false;
					}
				}
            }
			
            // Reached for every check that is not below its requirement, including buttons this
            // method does not recognise.
            return true;
        }

    }
}
