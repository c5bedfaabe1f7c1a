/*
 * Each frame it searches for a target around StartPosition within PCEogeuroRange and returns early
 * if RetreatWhileCooling handles the frame. In the Idle state it calls ComeBack(true); otherwise
 * it calls ComeBack(false) and then lets the helper act.
 */
using Assets.Script.Common;
using UnityEngine;

namespace Assets.Script.Engine.AI
{
	/// <summary>
	/// 라스트레이지블레이드 몬스터AI - 랜덤이동
	/// </summary>
	public class MonsterAI6 : MonsterAI
	{
		public MonsterAI6(CreatureScript creature, IAIManager aiManager, AIMasterScript master)
			: base(creature, aiManager, master, null, false) { }

		protected override void UpdateInheritMonster(float elapsedTime)
		{
			var target = FindTarget(m_creature.StartPosition, m_creature.PCEogeuroRange);
			var state = m_helper.GetState(target);

			if (RetreatWhileCooling(state, target)) return;

			if (state == AIHelper.State.Idle) ComeBack(true);
			else
			{
				ComeBack(false);
				m_helper.Process(target, state);
			}           
		}
	}
}
