/*
 * Fires the deals of one attack Hit in order as time passes. A cursor into the Deals array moves
 * forward each time a deal's Time is reached, and each unmasked deal is passed to the creature's
 * Fire with the settings captured at construction. DealProcessor measures time by the creature's
 * unscaled animation time, while StandAloneDealProcessor counts its own DeltaTime, so a bare list
 * of deals can run without an attack animation.
 */
using Assets.Script.Engine;
using System.Collections.Generic;
using UnityEngine;

namespace CreatureStates
{
	public class DealProcessor
	{
		private readonly CreatureScript m_creature;
		private readonly AttackTable.AttackPriority m_attackPriority;
		private readonly float m_attackDamageAdjustPercent;
		private readonly AttackTable.Hit m_hit;
		private readonly CreatureScript m_target;
		private readonly bool m_isGroggyAttack;
		private readonly bool m_nullifyTargetInvincible;
		private readonly bool m_notAvoidedMiss;
		private readonly float? m_overridedRotationY;
		/// <summary>
		/// Index of the next deal that has not been handled; it only moves forward.
		/// </summary>
		private int m_dealIndex;

		public DealProcessor(CreatureScript creature, AttackTable.AttackPriority attackPriority, bool nullifyTargetInvincible,
			float attackDamageAdjustPercent, AttackTable.Hit hit, CreatureScript target, bool isGroggyAttack, bool notAvoidedMiss, float? overridedRotationY = null)
		{
			m_creature = creature;
			m_attackPriority = attackPriority;
			m_nullifyTargetInvincible = nullifyTargetInvincible;
			m_attackDamageAdjustPercent = attackDamageAdjustPercent;
			m_hit = hit;
			m_target = target;
			m_isGroggyAttack = isGroggyAttack;
			m_overridedRotationY = overridedRotationY;
			m_notAvoidedMiss = notAvoidedMiss;
		}

		public virtual void Update()
		{
			if (IsEnd)
			{
				return;
			}

			ProcessDeals();
		}

		public bool IsEnd
		{
			get
			{
				if (m_hit == null)
				{
					return true;
				}
				return m_dealIndex >= m_hit.Deals.Length;
			}
		}

		public void ProcessDeals()
		{
			foreach (var deal in GetAvailableDeals(false))
			{
				ProcessDeal(deal);
			}
		}
		
		/// <summary>
		/// Handles every remaining deal at once, whatever its Time.
		/// </summary>
		public void FlushDeals()
		{
			foreach (var deal in GetAvailableDeals(true))
			{
				ProcessDeal(deal);
			}		
		}
		
		private void ProcessDeal(AttackTable.Deal deal)
		{
			m_creature.Fire(deal.DealType, m_attackPriority, m_nullifyTargetInvincible, m_attackDamageAdjustPercent, m_hit, deal, m_target, m_isGroggyAttack, m_notAvoidedMiss, m_overridedRotationY);
		}
		
		/// <summary>
		/// Lazy: m_dealIndex advances only as the caller enumerates. Masked deals are skipped but
		/// still consumed, so they never fire later.
		/// </summary>
		private IEnumerable<AttackTable.Deal> GetAvailableDeals(bool flush)
		{
			if (m_hit == null)
			{
				yield break;
			}
			var deals = m_hit.Deals;
			if (deals == null)
			{
				yield break;
			}
			while (m_dealIndex < deals.Length && (flush || ElapsedTime >= deals[m_dealIndex].Time))
			{
				var deal = deals[m_dealIndex];
				if (DealMaskChecker.UnMaskedDeal(m_creature.DealMaskCondition, deal))
				{
					yield return deal;		
				}
				m_dealIndex++;
			}
		}

		protected virtual float ElapsedTime
		{
			get
			{
				return m_creature.CurrentUnscaledAnimationTime;
			}
		}
	}

	public class StandAloneDealProcessor : DealProcessor
	{
		private StandAloneDealProcessor(CreatureScript creature, AttackTable.AttackPriority attackPriority, AttackTable.Hit hit, CreatureScript target, bool isGroggyAttack, float? overridedRotationY = null)
			: base(creature, attackPriority, false, 100f, hit, target, isGroggyAttack, false, overridedRotationY)
		{
			m_elpasedTime = 0f;
		}

		/// <summary>
		/// Returns null for a null or empty list; the wrapping Hit uses Skill priority, no target,
		/// and a 100 percent damage adjustment.
		/// </summary>
		public static StandAloneDealProcessor Create(CreatureScript creature, AttackTable.Deal[] deals, float? overridedRotationY = null)
		{
			if (deals == null || deals.Length == 0)
			{
				return null;
			}
			
			var hit = new AttackTable.Hit
			{
				WhenEnemyGuard = AttackTable.WhenEnemyGuard.BlockingButNoBlocked, 
				Deals = deals, 
			};
			return new StandAloneDealProcessor(creature, AttackTable.AttackPriority.Skill, hit, null, false, overridedRotationY);
		}

		public override void Update()
		{
			if (IsEnd)
			{
				return;
			}

			ProcessDeals();
			
			// Time is added after processing, so deals at time 0 fire on the first Update.
			// Example: deals at 0 and 0.2 with 0.1 per frame fire on the first and third calls.
			m_elpasedTime += Engine.Instance.DeltaTime;
		}

		protected override float ElapsedTime
		{
			get
			{
				return m_elpasedTime;
			}
		}
		
		private float m_elpasedTime;
	}
}
