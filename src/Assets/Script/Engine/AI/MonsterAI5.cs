/*
 * Each frame it picks a target from players only and returns early if RetreatWhileCooling handles
 * the frame. Otherwise it passes the target and its helper-derived state to the shared helper.
 */
using Assets.Script.Common;
using UnityEngine;

namespace Assets.Script.Engine.AI
{
	/// <summary>
	/// 라스트레이지블레이드 몬스터AI - 두번째 근접 (플레이어 적대시~20M)
	/// </summary>
	public class MonsterAI5 : MonsterAI
	{
		public MonsterAI5(CreatureScript creature, IAIManager aiManager, AIMasterScript master)
			: base(creature, aiManager, master, 20f, false) { }

		protected override void UpdateInheritMonster(float elapsedTime)
		{
			var target = FindTargetOnlyPlayer();
			var state = m_helper.GetState(target);

			if (RetreatWhileCooling(state, target))  return;

			m_helper.Process(target, state);             
		}
	}
}
