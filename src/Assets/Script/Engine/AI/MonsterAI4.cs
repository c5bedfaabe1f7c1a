/*
 * Attacks through the helper like other monsters, preferring the player, but while cooling it
 * first backs off from a target inside its minimum attack range. Its combo is not cancelable.
 */
using Assets.Script.Common;
using UnityEngine;

namespace Assets.Script.Engine.AI
{
    /// <summary>
    /// 근거리인 경우 도망가고, 공격가능한 범위에서만 공격하는 AI
    /// </summary>
    public class MonsterAI4 : MonsterAI
    {
        public MonsterAI4(CreatureScript creature, IAIManager aiManager, AIMasterScript master) :
            base(creature, aiManager, master, null, false)
        {
        }

        protected override void UpdateInheritMonster(float elapsedTime)
        {
            var target = FindTargetPlayerFirst();
            var state = m_helper.GetState(target);
            if (RetreatWhileCooling(state, target) == true)
            {
                return;
            }
            m_helper.Process(target, state);
        }
    }
}
