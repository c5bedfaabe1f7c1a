/*
 * Chooses which set of effect animators runs from a health rate. Each entry gives the HP
 * percentage up to which it applies, and Update enables only the entry with the smallest threshold
 * at or above the current percentage, disabling all others.
 */
using System;
using UnityEngine;

namespace Assets.Script.Engine
{
	public class TurnAnimatorManager
	{
		[Serializable]
		public class TurnAnimatorByHp
		{
			[Range(1, 100)]
			public int m_upToPercentOfHP;
			public FlowIntensityAnimator m_flowIntensityAnimator;
			public UVAnimator m_uvAnimator;
			public ColorAnimator m_colorAnimator;

			public void Turn(bool turn)
			{
				if (m_flowIntensityAnimator != null)
				{
					this.m_flowIntensityAnimator.enabled = turn;
				}
				if (this.m_uvAnimator != null)
				{
					this.m_uvAnimator.enabled = turn;
				}
				if (this.m_colorAnimator != null)
				{
					this.m_colorAnimator.enabled = turn;
				}
			}
		}

		private readonly TurnAnimatorByHp[] m_turnAnimatorByHp;

		private int m_turnAnimatorIndex = -1;

		public TurnAnimatorManager(TurnAnimatorByHp[] turnAnimatorByHp)
		{
			m_turnAnimatorByHp = turnAnimatorByHp;
			if (m_turnAnimatorByHp != null)
			{
				// Sorts the caller's array in place, highest threshold first; returned indices
				// refer to this sorted order.
				Array.Sort(turnAnimatorByHp, (lhs, rhs)=> { return rhs.m_upToPercentOfHP.CompareTo(lhs.m_upToPercentOfHP); });
			}
		}

		public int GetTurnAnimatorIndex(float hpRate)
		{
			if (m_turnAnimatorByHp == null || m_turnAnimatorByHp.Length == 0)
			{
				return -1;
			}

			// Example: thresholds 100, 50 and 20 with hpRate 0.35 give 35. Both 100 and 50 qualify
			// and 50 is the smallest, so the result is index 1. A rate above every threshold gives
			// -1.
			int hpRatePerInt = (int)(hpRate * 100.0f);
			int turnAnimatorIndex = -1;
			int matchedKeyValue = int.MaxValue;
			for(int i = 0; i < m_turnAnimatorByHp.Length; ++i)
			{
				if (m_turnAnimatorByHp[i].m_upToPercentOfHP < hpRatePerInt)
					continue;
				/// 같거나 크다

				if (m_turnAnimatorByHp[i].m_upToPercentOfHP < matchedKeyValue)
				{
					matchedKeyValue = m_turnAnimatorByHp[i].m_upToPercentOfHP;
					turnAnimatorIndex = i;
				}
				
			}
			return turnAnimatorIndex;
		}

		public void Update(float hpRate)
		{
			int currentAnimatorIndex = GetTurnAnimatorIndex(hpRate);
			// Toggling only happens on a change. A null array yields -1, which equals the starting
			// index, so the loop never touches it.
			if (currentAnimatorIndex == m_turnAnimatorIndex)
				return;
			m_turnAnimatorIndex = currentAnimatorIndex;

			for (int i = 0; i < m_turnAnimatorByHp.Length; ++i)
			{
				TurnAnimatorByHp animator = m_turnAnimatorByHp[i];
				bool turn = m_turnAnimatorIndex == i;
				animator.Turn(turn);
			}
		}
	}
}
