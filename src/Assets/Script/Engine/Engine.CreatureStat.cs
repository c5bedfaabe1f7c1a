/*
 * Holds a creature's combat stats: base values set in the inspector, plus one ValueBlock per
 * modifier that other code reads and stacks effects onto through the properties. Init must run
 * first. It stores the owning CreatureScript, recreates the blocks from the base fields and loads
 * level and experience through DecideLevelAndExp and ApplyLevelTable. For the compare options it
 * then derives base hp, offence and defence from the player or the parent creature. Several
 * getters resync a block's original value with its base field on every read, so later changes to
 * m_maxHp, m_offence or m_defence reach the blocks lazily. Update, OnHitSuccess and KillAndCureHp
 * turn the regeneration blocks into healing for the owner.
 */
using UnityEngine;
using Assets.Script.Common;
using ServerLibrary.Packets;

namespace Assets.Script.Engine
{
	/// <summary>
	/// Serializable, so Unity saves the public base fields below as part of the owning object.
	/// Private fields without SerializeField, including every ValueBlock, are not saved and are
	/// rebuilt by Init at runtime.
	/// </summary>
	[System.Serializable]
	public class CreatureStat
	{
	    /// <summary>
	    /// Upper limit applied by LimitedAttackStabilityPercent, and also the default value of
	    /// m_defaultAttackStability.
	    /// </summary>
	    private const int MaximummAttackStability = 9900;

		public bool m_ignoreLevelTable;
		/// <summary>
		/// Read only when ApplyLevelTable finds Level.Invalid. Values below 1, including the
		/// default -1, give level 1.
		/// </summary>
		public int m_specifiedLevel=-1;
		/// <summary>
		/// Current level, replaced by DecideLevelAndExp and by the level-up path in
		/// IncreaseExpOnlyClient; ApplyLevelTable also replaces it when it is invalid.
		/// </summary>
		private Level m_level = new Level(1);
		/// <summary>
		/// Chooses where base hp, offence and defence come from. UseLevelTable lets ApplyLevelTable
		/// load them; CompareToPlayer and CompareToParent let DecideStatCompareToPlayerOrOwner
		/// scale them from another creature. Any other option keeps the inspector values.
		/// </summary>
		public StatOption m_statOption;
		/// <summary>
		/// Base values. The Total getters pass them to their blocks as the original value on every
		/// read, and ApplyLevelTable or the compare step may overwrite them.
		/// </summary>
		public int m_offence=1;
		public int m_maxHp;
		public int m_defence;
		/// <summary>
		/// Integer percentages of the compared creature's totals, used only under the compare
		/// options. 100 copies the value; 50 halves it, with the remainder dropped by integer
		/// division.
		/// </summary>
		public int m_maxHpPercentCompareToPlayer = 100;
		public int m_offencePercentCompareToPlayer = 100;
		public int m_defencePercentCompareToPlayer = 100;
		/// <summary>
		/// Experience within the current level. The needed amount in m_nextLevelExp is refreshed
		/// only by ApplyLevelTable.
		/// </summary>
		private Exp m_exp = new Exp(0);
		private Exp m_nextLevelExp = new Exp(0);
		/// <summary>
		/// Keeps 10 unless ApplyLevelTable loads a level-table row for this creature.
		/// </summary>
		private int m_rewardExp = 10;
		/// <summary>
		/// Base speeds and stability. The AttackSpeed, MoveSpeed and AttackStabilityPercent getters
		/// resync their blocks to these fields on each read, so editing them takes effect without
		/// calling Init again.
		/// </summary>
		public float m_defaultMoveSpeed = 1f;
		public float m_defaultAttackSpeed = 1f;
		public int m_defaultAttackStability = MaximummAttackStability;

		/// <summary>
		/// Range only bounds the inspector slider; code can still assign any int to these fields.
		/// </summary>
		[Range(0,100)]
		public int m_criticalPercent = 5;
		[Range(0,100)]
		public int m_avoid;
		/// <summary>
		/// Seeded by Init into m_incHitRatePercent. It may be negative, as the default of -5 is.
		/// </summary>
		[Range(-100,100)]
		public int m_hit= -5;


		// groggy
		[Range(0,100)]
		public int m_groggyVsGroggyDown;
		/// <summary>
		/// Exposed through MaxGroggyValue; m_groggyVsGroggyDown above is read by the GroggyType
		/// property.
		/// </summary>
		[Range(0,100)]
		public int m_maxGroggyValue;
		public float m_groggyDecreaseInterval;
		/// <summary>
		/// Read-only views; the level and experience fields change only inside the methods of this
		/// class.
		/// </summary>
		public Level Level { get { return m_level; } }
		public Exp Exp { get { return m_exp; } }
		public Exp NextLevelExp { get { return m_nextLevelExp; } }
		public int MaxGroggyValue { get { return m_maxGroggyValue; } }
	    public int RewardExp { get { return m_rewardExp; } }

		/// <summary>
		/// Rolls again on every read, so two reads can differ. Random.Range with int bounds returns
		/// 0 to 99, and the test uses &lt;=. A setting of 0 still gives GroggyDown on a roll of 0
		/// (1 in 100), 50 gives 51 in 100, and 99 or 100 always gives GroggyDown.
		/// </summary>
		public GroggyType GroggyType { get{
				if(Random.Range(0,100)<=m_groggyVsGroggyDown)
					return GroggyType.GroggyDown;
				return GroggyType.Groggy;}
		}
		public float GroggyDecreaseInterval { get { return m_groggyDecreaseInterval; } } 
			
		/// <summary>
		/// Set by Init. IncreaseExpOnlyClient, ApplyLevelTable and the parent lookup use it without
		/// a null check, so Init must come before them.
		/// </summary>
		private CreatureScript m_owner;

		/// <summary>
		/// The field initialisers give every block a value before Init runs. Init replaces most of
		/// them with newly created blocks, several seeded from the inspector fields.
		/// </summary>
		private ValueBlock m_totalMaxHp = ValueBlock.Create(ValueBlock.StackedOrder.Minimum, ValueBlock.StackedOrder.Last);
		/// <summary>
		/// Regeneration sources: the flat per-second amount is a float block and the percentage is
		/// raw. Update reads the Raw of each to decide whether any regeneration is active.
		/// </summary>
		private ValueBlock m_incHpPerSec = ValueBlock.CreateFloat(0f, ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_incHpPerSecPercent = ValueBlock.CreateRaw(0, ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_incHpPerHit = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_incHpPerHitPercent = ValueBlock.CreateRaw(0, ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_incHpPerHitDamagePercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_incHpPerCounterPercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_incHpPerKillPercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_incHpPerGroggyHitPercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_goldToHpPercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_attackSpeed = ValueBlock.CreateFloat(1f, ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_moveSpeed = ValueBlock.CreateFloat(1f, ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_etcSpeed = ValueBlock.CreateFloat(1f, ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_totalOffence = ValueBlock.CreateInt(0, ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_incOffenceToBossPercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_incOffenceToRaidPercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_totalDefence = ValueBlock.CreateInt(0, ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_incDefenceToBossPercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_incDefenceToRaidPercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_incDamagePercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_incShortDamagePercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_incLongDamagePercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_incCriticalDamagePercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_incSkillDamagePercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_incSkill1DamagePercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_incSkill2DamagePercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_incGroggyDamagePercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_incCounterDamagePercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_incEtcDamagePercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_decDamagePercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_decShortDamagePercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_decLongDamagePercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_decCriticalDamagePercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_attackStabilityPercent = ValueBlock.CreateRaw(10000, ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_criticalHitPercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_incCriticalNormalAttackPercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_criticalResistPercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_decCooltimePercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		/// <summary>
		/// Cooltime additions in seconds are int blocks starting at zero, unlike the percentage
		/// blocks made with Create.
		/// </summary>
		private ValueBlock m_incCooltimeSec = ValueBlock.CreateInt(0, ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_incSkill1CooltimeSec = ValueBlock.CreateInt(0, ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_incSkill2CooltimeSec = ValueBlock.CreateInt(0, ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_incCommandSkillCoolTimeSec = ValueBlock.CreateInt(0, ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_reduceSkillCoolTimePerKill = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_reduceSkillCoolTimePerKillSemiBoss = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_reduceCommandSkillCoolTimePerKill = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_reduceCommandSkillCooltimeOnHitPercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_bossAttackDamageReductionProbabilityPercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_reviveChancePercent = ValueBlock.CreateInt(0, ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_reviveRecoveryPercent = ValueBlock.CreateInt(0, ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_reflectPercent = ValueBlock.CreateInt(0, ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_reflectShortPercent = ValueBlock.CreateInt(0, ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_reflectLongPercent = ValueBlock.CreateInt(0, ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_avoidPercent = ValueBlock.CreateInt(0, ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_avoidShortPercent = ValueBlock.CreateInt(0, ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_avoidLongPercent = ValueBlock.CreateInt(0, ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_incGoldPercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_incExpPercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_comboKillExtraExpPercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_massacreExtraExpPercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_smashExtraGoldPercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_annihilateExtraGoldPercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_semiBossKillExtraGoldProbabilityPercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_poisonDecreaseTimePercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_frostDecreaseTimePercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_freezeDecreaseTimePercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_flameDecreaseTimePercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_stoneDecreaseTimePercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_electricDecreaseTimePercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_curseDecreaseTimePercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_healIncreaseTimePercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_hasteIncreaseTimePercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_allDebuffDecreaseTimePercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_debuffImmunPercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_poisoningDebuffImmunPercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_flameDebuffImmunPercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_stoneDebuffImmunPercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_frostDebuffImmunPercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_freezingDebuffImmunPercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_electricDebuffImmunPercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_curseDebuffImmunPercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_incGroggyTimePercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_incGroggyDownTimePercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_incGroggyPercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_incGroggyDownPercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_incKnockdownTime = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_knockdownStandImmediatePercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_incUsableHpPotionCount = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_incUsableSpecialPotionCount = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_incSupportSoldierOffencePercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_incSupportSoldierDefencePercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_incSupportSoldierMaxHpPercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_incSupportSoldierAttackSpeedPercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_incAppearRidablePercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_reduceAggroPercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_additionalDealRadius = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		/// <summary>
		/// Starts at zero here; Init reseeds it from m_hit.
		/// </summary>
		private ValueBlock m_incHitRatePercent = ValueBlock.CreateRaw(0, ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_potionBoostPercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		/// <summary>
		/// Potion regeneration mirrors the flat and percentage pair above, and Update adds
		/// m_potionBoostPercent on top of both potion parts.
		/// </summary>
		private ValueBlock m_potionIncHpPerSec = ValueBlock.CreateFloat(0f, ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_potionIncHpPerSecPercent = ValueBlock.CreateRaw(0, ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_incComboDuration = ValueBlock.CreateFloat(0f, ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_groggyCancelPercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_changeStickToMulti = ValueBlock.CreateInt(0, ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_incSpecialRunePercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_incFireElementalValuePercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_incWaterElementalValuePercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_incWoodElementalValuePercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_incAllElementalValuePercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_incFireElementalValue = ValueBlock.CreateInt(0, ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_incWaterElementalValue = ValueBlock.CreateInt(0, ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_incWoodElementalValue = ValueBlock.CreateInt(0, ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		private ValueBlock m_incAllElementalValue = ValueBlock.CreateInt(0, ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		/// <summary>
		/// Seconds left until the next regeneration tick in Update. It starts at 1, and any
		/// overshoot past zero carries into the next period.
		/// </summary>
		private float m_incHpPerSecTime = 1f;

		/// <summary>
		/// Must run before the stats are used. It recreates the blocks, seeding max hp, offence,
		/// defence, the speeds, attack stability, critical chance, avoid and hit from the inspector
		/// fields. It then sets level and experience, which loads the level table under
		/// UseLevelTable, and finally applies the compare options. Those last two steps act under
		/// different m_statOption values, so at most one of them rewrites the base stats.
		/// </summary>
		public void Init(CreatureScript owner, Level level, Exp exp)
		{
			m_owner = owner;

			// The max hp, offence and defence blocks start from the current base fields; the Total
			// getters keep the originals in step afterwards.
			m_totalMaxHp = ValueBlock.CreateInt(m_maxHp, ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_incHpPerSec = ValueBlock.CreateFloat(0f, ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_incHpPerSecPercent = ValueBlock.CreateRaw(0, ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_incHpPerHit = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_incHpPerHitPercent = ValueBlock.CreateRaw(0, ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_incHpPerHitDamagePercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_incHpPerCounterPercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_incHpPerKillPercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_incHpPerGroggyHitPercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_goldToHpPercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			// The speed blocks take the inspector defaults rather than the 1f used by the field
			// initialisers.
			m_attackSpeed = ValueBlock.CreateFloat(m_defaultAttackSpeed, ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_moveSpeed = ValueBlock.CreateFloat(m_defaultMoveSpeed, ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_etcSpeed = ValueBlock.CreateFloat(1f, ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_totalOffence = ValueBlock.CreateInt(m_offence, ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_incOffenceToBossPercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_incOffenceToRaidPercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_totalDefence = ValueBlock.CreateInt(m_defence, ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_incDefenceToBossPercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_incDefenceToRaidPercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_incDamagePercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_incShortDamagePercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_incLongDamagePercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_incCriticalDamagePercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_incSkillDamagePercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_incCounterDamagePercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_incEtcDamagePercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_decDamagePercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_decShortDamagePercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_decLongDamagePercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_decCriticalDamagePercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			// Attack stability and critical chance are seeded from their inspector values; both
			// getters resync these originals on later reads.
			m_attackStabilityPercent = ValueBlock.CreateFloat(m_defaultAttackStability, ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_criticalHitPercent = ValueBlock.CreateFloat(m_criticalPercent, ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_incCriticalNormalAttackPercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_criticalResistPercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_decCooltimePercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_incCooltimeSec = ValueBlock.CreateInt(0, ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_incSkill1CooltimeSec = ValueBlock.CreateInt(0, ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_incSkill2CooltimeSec = ValueBlock.CreateInt(0, ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_incCommandSkillCoolTimeSec = ValueBlock.CreateInt(0, ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_reduceSkillCoolTimePerKill = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_reduceSkillCoolTimePerKillSemiBoss = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_reduceCommandSkillCoolTimePerKill = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_reduceCommandSkillCooltimeOnHitPercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_bossAttackDamageReductionProbabilityPercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_reviveChancePercent = ValueBlock.CreateInt(0, ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_reviveRecoveryPercent = ValueBlock.CreateInt(0, ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_reflectPercent = ValueBlock.CreateInt(0, ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_reflectShortPercent = ValueBlock.CreateInt(0, ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_reflectLongPercent = ValueBlock.CreateInt(0, ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			// Avoid and hit start from m_avoid and m_hit. The other avoid and reflect blocks
			// around here start at zero.
			m_avoidPercent = ValueBlock.CreateInt(m_avoid, ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_avoidShortPercent = ValueBlock.CreateInt(0, ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_avoidLongPercent = ValueBlock.CreateInt(0, ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_incGoldPercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_incExpPercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_comboKillExtraExpPercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_massacreExtraExpPercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_smashExtraGoldPercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_annihilateExtraGoldPercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_semiBossKillExtraGoldProbabilityPercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_poisonDecreaseTimePercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_frostDecreaseTimePercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_freezeDecreaseTimePercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_flameDecreaseTimePercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_stoneDecreaseTimePercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_electricDecreaseTimePercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_curseDecreaseTimePercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_healIncreaseTimePercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_hasteIncreaseTimePercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_allDebuffDecreaseTimePercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_debuffImmunPercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_poisoningDebuffImmunPercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_flameDebuffImmunPercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_stoneDebuffImmunPercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_frostDebuffImmunPercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_freezingDebuffImmunPercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_electricDebuffImmunPercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_curseDebuffImmunPercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_incGroggyTimePercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_incGroggyDownTimePercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_incGroggyPercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_incGroggyDownPercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_incKnockdownTime = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_knockdownStandImmediatePercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_incUsableHpPotionCount = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_incUsableSpecialPotionCount = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_incSupportSoldierOffencePercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_incSupportSoldierDefencePercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_incSupportSoldierMaxHpPercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_incSupportSoldierAttackSpeedPercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_incAppearRidablePercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_reduceAggroPercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_additionalDealRadius = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_incHitRatePercent = ValueBlock.CreateInt(m_hit, ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_potionBoostPercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_potionIncHpPerSec = ValueBlock.CreateFloat(0f, ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_potionIncHpPerSecPercent = ValueBlock.CreateRaw(0, ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_incComboDuration = ValueBlock.CreateFloat(0f, ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_groggyCancelPercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_changeStickToMulti = ValueBlock.CreateInt(0, ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_incSpecialRunePercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_incFireElementalValuePercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_incWaterElementalValuePercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_incWoodElementalValuePercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_incAllElementalValuePercent = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_incFireElementalValue = ValueBlock.CreateInt(0, ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_incWaterElementalValue = ValueBlock.CreateInt(0, ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_incWoodElementalValue = ValueBlock.CreateInt(0, ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
			m_incAllElementalValue = ValueBlock.CreateInt(0, ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);

			// Reads the owner's type and level-table id, so it must follow the m_owner assignment
			// at the top.
			DecideLevelAndExp(level, exp);

			// Changes nothing unless m_statOption is a compare option, and ApplyLevelTable above
			// returns early for those options.
			DecideStatCompareToPlayerOrOwner();
		}

		/// <summary>
		/// Under CompareToPlayer or CompareToParent, derives this creature's base max hp, offence
		/// and defence from another creature's current totals, scaled by the three percentage
		/// fields. For any other option, or when that creature is absent, nothing changes. Example:
		/// a compared TotalOffence.Int of 250 with m_offencePercentCompareToPlayer at 40 gives 250
		/// * 40 / 100 = 100.
		/// </summary>
		private void DecideStatCompareToPlayerOrOwner()
		{
			CreatureScript compareTarget = null;
			if (m_statOption == StatOption.CompareToPlayer)
			{
				// With no player yet, the stats stay as Init left them.
				compareTarget = Engine.Instance.Player;
				if (compareTarget == null)
					return;
			}
			else if (m_statOption == StatOption.CompareToParent)
			{
				// Finds the parent by the owner's ParentNetID; a missing entry is caught by the
				// null check below.
				compareTarget = Engine.Instance.CreatureRepository.Get(m_owner.ParentNetID);
			}
			else
			{
				return;
			}
			if (compareTarget == null)
				return;

			// Multiplying before dividing keeps precision with integer math: 999 * 33 / 100 gives
			// 329, where dividing first would give 0. The product has to fit in an int.
			m_maxHp = compareTarget.Stat.TotalMaxHp.Int * m_maxHpPercentCompareToPlayer / 100;
			// Clear is called through the TotalOffence and TotalDefence getters before the new
			// base is stored; the max hp block is not cleared. The next read of each Total getter
			// passes the new base field in as the original value.
			TotalOffence.Clear();
			m_offence = compareTarget.Stat.TotalOffence.Int * m_offencePercentCompareToPlayer / 100;
			TotalDefence.Clear();
			m_defence = compareTarget.Stat.TotalDefence.Int * m_defencePercentCompareToPlayer / 100;

			// Only a parent also hands over these attack-side modifier blocks, replacing the ones
			// Init created. CriticalHitPercent and AttackStabilityPercent are read through the
			// parent's getters, which first resync them with the parent's own base values.
			if (m_statOption == StatOption.CompareToParent)
			{
				m_incOffenceToBossPercent = compareTarget.Stat.m_incOffenceToBossPercent;
				m_incOffenceToRaidPercent = compareTarget.Stat.m_incOffenceToRaidPercent;
				m_incDamagePercent = compareTarget.Stat.m_incDamagePercent;
				m_incLongDamagePercent = compareTarget.Stat.m_incLongDamagePercent;
				m_incSkillDamagePercent = compareTarget.Stat.m_incSkillDamagePercent;
				m_criticalHitPercent = compareTarget.Stat.CriticalHitPercent;
				m_incCriticalDamagePercent = compareTarget.Stat.m_incCriticalDamagePercent;
				m_incGroggyDownTimePercent = compareTarget.Stat.m_incGroggyDownTimePercent;
				m_incHitRatePercent = compareTarget.Stat.m_incHitRatePercent;
			    m_attackStabilityPercent = compareTarget.Stat.AttackStabilityPercent;
			}
		}

		/// <summary>
		/// Adds earned experience and levels up through the level table. It returns true only when
		/// LevelTable.WinExp succeeds, after which ApplyLevelTable reloads the base stats, refills
		/// hp and rebuilds the level options.
		/// </summary>
		public bool IncreaseExpOnlyClient(Exp earnExp)
		{
			// Zero experience returns false before any table lookup or state change.
			if (earnExp == Exp.Zero) return false;

			LevelTable.Stat curStat;
			if(!LevelTable.TryGetStat(m_owner.LevelTableID, m_level, out curStat)) return false;
		    
			// Returns false with experience unchanged at the table's last level, at exactly the
			// maximum class level, or when the guardian level has reached or passed its maximum.
			if (curStat.IsLastLevel || m_level.m_value == FormulaTable.Get(FormulaDataTitle.Max_Class_Level).Value ||
                m_level.GuardianValue>=FormulaTable.Get(FormulaDataTitle.Max_Class_GuardianLevel).Value)
				return false;

			// Experience is added first, so WinExp receives the accumulated total together with
			// the current level.
			m_exp += earnExp;

			// WinExp writes the resulting level and experience straight into the fields through
			// its out parameters, so they are replaced even when it returns false. In that case
			// the stats are not reloaded.
			if(!LevelTable.WinExp(m_owner.LevelTableID, m_level, m_exp, out m_level, out m_exp))
				return false;

			ApplyLevelTable();

			return true;
		}

		/// <summary>
		/// Sets level and experience as given, with no range check, and reapplies the level table.
		/// Called from Init; a later call also refills hp whenever the level-table path runs.
		/// </summary>
		public void DecideLevelAndExp(Level newDecideLevel, Exp newDecideExp)
		{
			m_level = newDecideLevel;
			m_exp = newDecideExp;

			ApplyLevelTable();
		}

		/// <summary>
		/// Copies the row for the owner's level-table id and current level into the base stats and
		/// experience fields, then refills hp and rebuilds the owner's level options. Does nothing
		/// for village NPCs or when m_statOption is not UseLevelTable. Logs an error and changes
		/// nothing when the level has no row.
		/// </summary>
		private void ApplyLevelTable()
		{
			if (m_owner.CreatureType == CreatureType.VillageNPC)
				return;
			// Only UseLevelTable passes. Every other option returns here, leaving the base stats
			// to the inspector values or the compare step.
			switch(m_statOption)
			{
			case StatOption.UseLevelTable:
				break;
			default:
				return;
			}
			// An invalid level falls back to m_specifiedLevel, at least 1: -1 gives level 1, 12
			// gives level 12.
			if(m_level == Level.Invalid)
				m_level = new Level(Mathf.Max(1, m_specifiedLevel));

			LevelTable.Stat stat;
			if(!LevelTable.TryGetStat(m_owner.LevelTableID, m_level, out stat))
			{
				Debug.LogError(string.Format("Level not defined for creature{0} level{1}", m_owner.Name,  m_level));
				return;
			}

			// These base fields reach the blocks on the next read of the Total getters, not here.
			m_maxHp = stat.MaxHP;
			m_offence = stat.Offence;
			m_defence = stat.Defence;
			m_nextLevelExp = stat.NextLevelExp;
		    m_rewardExp = stat.RewardExp;
            
            // Comes after m_maxHp has been set, so the refill happens once the new level's values
            // are in place.
            m_owner.FillHpToMax();

			// The level options are rebuilt on every level-table load, in the order of the row's
			// OptionValues array.
			m_owner.LevelOptionManager.Clear();
			for(int ix=0; ix<stat.OptionValues.Length ; ++ix)
				m_owner.LevelOptionManager.AddOption(stat.OptionValues[ix]);
		}

		/// <summary>
		/// Each read passes m_maxHp to TryChangeOriginalInt, keeping the block's original in step
		/// with the base field; a changed base shows up on the next read without rebuilding the
		/// block.
		/// </summary>
		public ValueBlock TotalMaxHp
		{
			get 
			{ 
				m_totalMaxHp.TryChangeOriginalInt(m_maxHp);
				return m_totalMaxHp;
			}
		}
		public ValueBlock TotalDefence
		{
			get 
			{
				m_totalDefence.TryChangeOriginalInt(m_defence);
				return m_totalDefence;
			}
		}
		/// <summary>
		/// Reads through TotalDefence, so it resyncs with m_defence as well.
		/// </summary>
		public int FinalDefenceValue { get{ return TotalDefence.Int;} }
		public ValueBlock TotalOffence
		{
			get {
				m_totalOffence.TryChangeOriginalInt(m_offence);
				return m_totalOffence;
			}
		}
		/// <summary>
		/// Reads through TotalOffence, so it resyncs with m_offence as well.
		/// </summary>
		public int FinalOffenceValue { get { return TotalOffence.Int; } }


		/// <summary>
		/// Resyncs the original with m_criticalPercent on each read, after the compare step as
		/// well.
		/// </summary>
		public ValueBlock CriticalHitPercent { get { m_criticalHitPercent.TryChangeOriginalInt(m_criticalPercent); 
				return m_criticalHitPercent; } }
		public ValueBlock IncCriticalNormalAttackPercent { get { return m_incCriticalNormalAttackPercent; } }
		/// <summary>
		/// The speed getters resync with the inspector defaults on each read; EtcSpeed has no base
		/// field and returns its block as is.
		/// </summary>
		public ValueBlock AttackSpeed { get {
				m_attackSpeed.TryChangeOriginalFloat(m_defaultAttackSpeed);
				return m_attackSpeed;
			} 
		}
		public ValueBlock MoveSpeed { get {
				m_moveSpeed.TryChangeOriginalFloat(m_defaultMoveSpeed);
				return m_moveSpeed;
			} 
		}
		public ValueBlock EtcSpeed { get { return m_etcSpeed; } }

		/// <summary>
		/// The properties from here on return their blocks without any resync; their originals stay
		/// as Init or the parent copy set them.
		/// </summary>
		public ValueBlock IncHpPerSec { get { return m_incHpPerSec; } }
		public ValueBlock IncHpPerSecPercent { get { return m_incHpPerSecPercent; } }
		public ValueBlock IncHpPerHit { get { return m_incHpPerHit; } }
		public ValueBlock IncHpPerHitPercent { get { return m_incHpPerHitPercent; } }
		public ValueBlock IncHpPerHitDamagePercent { get { return m_incHpPerHitDamagePercent; } }
		public ValueBlock IncHpPerCounterPercent { get { return m_incHpPerCounterPercent; } }
		public ValueBlock IncHpPerKillPercent { get { return m_incHpPerKillPercent; } }
		public ValueBlock IncHpPerGroggyHitPercent { get { return m_incHpPerGroggyHitPercent; } }
		
		public ValueBlock IncSkillDamagePercent { get { return m_incSkillDamagePercent; } }
		public ValueBlock IncSkill1DamagePercent { get { return m_incSkill1DamagePercent; } }
		public ValueBlock IncSkill2DamagePercent { get { return m_incSkill2DamagePercent; } }
		public ValueBlock IncGroggyDamagePercent { get { return m_incGroggyDamagePercent; } }
		public ValueBlock IncCounterDamagePercent { get { return m_incCounterDamagePercent; } }
		public ValueBlock IncEtcDamagePercent { get { return m_incEtcDamagePercent; } }
		public ValueBlock DecCooltimePercent { get { return m_decCooltimePercent; } }
		public ValueBlock IncCoolTimeSec { get { return m_incCooltimeSec; } }
		public ValueBlock IncSkill1CoolTimeSec { get { return m_incSkill1CooltimeSec; } }
		public ValueBlock IncSkill2CoolTimeSec { get { return m_incSkill2CooltimeSec; } }
		public ValueBlock IncCommandSkillCoolTimeSec { get { return m_incCommandSkillCoolTimeSec; } }
		public ValueBlock ReduceSkillCoolTimePerKill { get { return m_reduceSkillCoolTimePerKill; } }
		public ValueBlock ReduceSkillCoolTimePerKillSemiBoss { get { return m_reduceSkillCoolTimePerKillSemiBoss; } }
		public ValueBlock ReduceCommandSkillCoolTimePerKill { get { return m_reduceCommandSkillCoolTimePerKill; } }
		public ValueBlock DecDamagePercent { get { return m_decDamagePercent; } }
		public ValueBlock DecLongDamagePercent { get { return m_decLongDamagePercent; } }
		public ValueBlock DecShortDamagePercent { get { return m_decShortDamagePercent; } }
		public ValueBlock DecCriticalDamagePercent { get { return m_decCriticalDamagePercent; } }
		/// <summary>
		/// Uses TryChangeOriginal rather than the Int or Float variant, passing the int default.
		/// </summary>
		public ValueBlock AttackStabilityPercent { get {
				m_attackStabilityPercent.TryChangeOriginal(m_defaultAttackStability);
				return m_attackStabilityPercent;
			} }

		/// <summary>
		/// Caps the raw stability at the maximum: a raw 10000 reads as 9900, and 5000 stays 5000.
		/// The getter is read twice, and each read resyncs the original.
		/// </summary>
		public int LimitedAttackStabilityPercent { get { return AttackStabilityPercent.Raw>MaximummAttackStability ? MaximummAttackStability : (int)AttackStabilityPercent.Raw; } }
		public ValueBlock BossAttackDamageReductionProbabilityPercent { get { return m_bossAttackDamageReductionProbabilityPercent; } }
		public ValueBlock IncDamagePercent { get { return m_incDamagePercent; } }
		public ValueBlock IncLongDamagePercent { get { return m_incLongDamagePercent; } }
		public ValueBlock IncShortDamagePercent { get { return m_incShortDamagePercent; } }
		public ValueBlock IncCriticalDamagePercent { get { return m_incCriticalDamagePercent; } }
		public ValueBlock CriticalResistPercent { get { return m_criticalResistPercent; } }
		public ValueBlock IncOffenceToBossPercent { get { return m_incOffenceToBossPercent; } }
		public ValueBlock IncOffenceToRaidPercent { get { return m_incOffenceToRaidPercent; } }
		public ValueBlock IncDefenceToBossPercent { get { return m_incDefenceToBossPercent; } }
		public ValueBlock IncDefenceToRaidPercent { get { return m_incDefenceToRaidPercent; } }
		public ValueBlock PoisonDecreaseTimePercent { get { return m_poisonDecreaseTimePercent; } }
		public ValueBlock FrostDecreaseTimePercent { get { return m_frostDecreaseTimePercent; } }
		public ValueBlock FreezeDecreaseTimePercent { get { return m_freezeDecreaseTimePercent; } }
		public ValueBlock FlameDecreaseTimePercent { get { return m_flameDecreaseTimePercent; } }
		public ValueBlock StoneDecreaseTimePercent { get { return m_stoneDecreaseTimePercent; } }
		public ValueBlock ElectricDecreaseTimePercent { get { return m_electricDecreaseTimePercent; } }
		public ValueBlock CurseDecreaseTimePercent { get { return m_curseDecreaseTimePercent; } }
		public ValueBlock HealIncreaseTimePercent { get { return m_healIncreaseTimePercent; } }
		public ValueBlock HasteIncreaseTimePercent { get { return m_hasteIncreaseTimePercent; } }
		public ValueBlock AllDebuffDecreaseTimePercent { get { return m_allDebuffDecreaseTimePercent; } }
		public ValueBlock DebuffImmunPercent { get { return m_debuffImmunPercent; } }
		public ValueBlock PoisoningDebuffImmunPercent { get { return m_poisoningDebuffImmunPercent; } }
		public ValueBlock FlameDebuffImmunPercent { get { return m_flameDebuffImmunPercent; } }
		public ValueBlock StoneDebuffImmunPercent { get { return m_stoneDebuffImmunPercent; } }
		public ValueBlock FrostDebuffImmunPercent { get { return m_frostDebuffImmunPercent; } }
		public ValueBlock FreezingDebuffImmunPercent { get { return m_freezingDebuffImmunPercent; } }
		public ValueBlock ElectricDebuffImmunPercent { get { return m_electricDebuffImmunPercent; } }
		public ValueBlock CurseDebuffImmunPercent { get { return m_curseDebuffImmunPercent; } }
		public ValueBlock IncGroggyTimePercent { get { return m_incGroggyTimePercent; } }
		public ValueBlock IncGroggyDownTimePercent { get { return m_incGroggyDownTimePercent; } }
		public ValueBlock ReviveChancePercent { get { return m_reviveChancePercent; } }
		public ValueBlock ReviveRecoveryPercent { get { return m_reviveRecoveryPercent; } }
		public ValueBlock ReflectPercent { get { return m_reflectPercent; } }
		public ValueBlock ReflectShortPercent { get { return m_reflectShortPercent; } }
		public ValueBlock ReflectLongPercent { get { return m_reflectLongPercent; } }
		public ValueBlock AvoidPercent { get { return m_avoidPercent; } }
		public ValueBlock AvoidLongPercent { get { return m_avoidLongPercent; } }
		public ValueBlock AvoidShortPercent { get { return m_avoidShortPercent; } }
		public ValueBlock IncGoldPercent { get { return m_incGoldPercent; } } 
		public ValueBlock GoldToHpPercent { get {return m_goldToHpPercent; } } 
		public ValueBlock IncExpPercent { get { return m_incExpPercent; } }
		public ValueBlock ComboKillExtraExpPercent { get { return m_comboKillExtraExpPercent; } }
		public ValueBlock MassacreExtraExpPercent { get { return m_massacreExtraExpPercent; } }
		public ValueBlock SmashExtraGoldPercent { get { return m_smashExtraGoldPercent; } }
		public ValueBlock AnnihilateExtraGoldPercent { get { return m_annihilateExtraGoldPercent; } }
		public ValueBlock SemiBossKillExtraGoldProbabilityPercent { get { return m_semiBossKillExtraGoldProbabilityPercent; } }
		public ValueBlock ReduceCommandSkillCooltimeOnHitPercent { get { return m_reduceCommandSkillCooltimeOnHitPercent; } }
		public ValueBlock IncGroggyPercent { get { return m_incGroggyPercent; } }
		public ValueBlock IncGroggyDownPercent { get { return m_incGroggyDownPercent; } }
		public ValueBlock IncKnockdownTime { get { return m_incKnockdownTime; } }
		public ValueBlock KnockdownStandImmediatePercent { get { return m_knockdownStandImmediatePercent; } }
		public ValueBlock IncUsableHpPotionCount { get { return m_incUsableHpPotionCount; } }
		public ValueBlock IncUsableSpecialPotionCount { get { return m_incUsableSpecialPotionCount; } }
		public ValueBlock IncSupportSoldierOffencePercent { get { return m_incSupportSoldierOffencePercent; } }
		public ValueBlock IncSupportSoldierDefencePercent { get { return m_incSupportSoldierDefencePercent; } }
		public ValueBlock IncSupportSoldierMaxHpPercent { get { return m_incSupportSoldierMaxHpPercent; } }
		public ValueBlock IncSupportSoldierAttackSpeedPercent { get { return m_incSupportSoldierAttackSpeedPercent; } }
		public ValueBlock IncAppearRidablePercent { get { return m_incAppearRidablePercent; } }
		public ValueBlock ReduceAggroPercent { get { return m_reduceAggroPercent; } }
		public ValueBlock AdditionalDealRadius { get { return m_additionalDealRadius; } }
		public ValueBlock IncHitRatePercent { get { return m_incHitRatePercent; } }
		public ValueBlock PotionBoostPercent { get { return m_potionBoostPercent; } }
		public ValueBlock PotionIncHpPerSec{ get { return m_potionIncHpPerSec; } }
		public ValueBlock PotionIncHpPerSecPercent{ get { return m_potionIncHpPerSecPercent; } }
		public ValueBlock IncComboDuration{ get { return m_incComboDuration; } }
		public ValueBlock GroggyCancelPercent{ get { return m_groggyCancelPercent; } }
		public ValueBlock ChangeStickToMulti{ get { return m_changeStickToMulti; } }
		public ValueBlock IncSpecialRunePercent { get {return m_incSpecialRunePercent;} }
		public ValueBlock IncFireElementalValuePercent {get { return m_incFireElementalValuePercent; }}
		public ValueBlock IncWaterElementalValuePercent {get { return m_incWaterElementalValuePercent; }}
		public ValueBlock IncWoodElementalValuePercent {get { return m_incWoodElementalValuePercent; }}
		public ValueBlock IncAllElementalValuePercent {get { return m_incAllElementalValuePercent; }}
		public ValueBlock IncFireElementalValue{get { return m_incFireElementalValue; }}
		public ValueBlock IncWaterElementalValue{get { return m_incWaterElementalValue; }}
		public ValueBlock IncWoodElementalValue{get { return m_incWoodElementalValue; }}
		public ValueBlock IncAllElementalValue{get { return m_incAllElementalValue; }}


		/// <summary>
		/// Regeneration for the owner: once per second of accumulated DeltaTime it heals the flat
		/// and percentage amounts from the regeneration and potion blocks through
		/// CureHpAndSendPacket. Every early return comes before the countdown, so the timer pauses
		/// while there is no owner, the owner is not under local control, hp is full or no source
		/// is active.
		/// </summary>
		public void Update()
		{
			if(Util.IsNull(m_owner))
				return;
			if(!m_owner.IsUnderMyControl)
				return;
			// The comparison is with the current total, so raising the maximum above current hp
			// resumes regeneration.
			if(m_owner.Hp.RawValue >= TotalMaxHp.Int)
				return;
			// With all four sources at zero there is nothing to heal, and the countdown stays
			// paused.
			if(m_incHpPerSec.Raw == 0 && m_incHpPerSecPercent.Raw == 0 && m_potionIncHpPerSec.Raw == 0 && m_potionIncHpPerSecPercent.Raw == 0)
				return;

			// Example: with 0.05 left and a 0.1 frame the timer reaches -0.05, and the reset below
			// makes it 0.95, so ticks average one per second.
			m_incHpPerSecTime -= Engine.Instance.DeltaTime;
			if(m_incHpPerSecTime > 0f)
				return;
			// A very long frame leaves the timer negative even after adding 1: 0.5 left and a 2.5
			// frame gives -1, so the next frame ticks again.
			m_incHpPerSecTime = 1f + m_incHpPerSecTime;
			
			// m_potionBoostPercent applies only to the potion parts: the flat potion amount and
			// the potion percentage each get an extra ManPercentValue share on top.
			int cureHp = m_incHpPerSec.Int+m_potionIncHpPerSec.Int+CommonMath.ManPercentValue(m_potionIncHpPerSec.Int, m_potionBoostPercent.Raw);
			long cureHpPercent = m_incHpPerSecPercent.Raw+m_potionIncHpPerSecPercent.Raw+CommonMath.ManPercentValue(m_potionIncHpPerSecPercent.Raw, m_potionBoostPercent.Raw);
			
			// The percentage part is taken of TotalMaxHp in raw units and converted back with
			// RawToInt, and is added only when the summed percentage is positive.
			if(cureHpPercent > 0)
				cureHp += ValueBlock.RawToInt(CommonMath.ManPercentValue(TotalMaxHp.Raw, cureHpPercent));
			
			m_owner.CureHpAndSendPacket(cureHp, true);
		}

		/// <summary>
		/// Heals after a landed hit, for an owner under local control and below max hp. The heal is
		/// the flat m_incHpPerHit plus m_incHpPerHitPercent applied to TotalMaxHp through RateInt.
		/// Only positive parts are added, and nothing is sent when the sum is zero.
		/// </summary>
		public void OnHitSuccess()
		{
			if(Util.IsNull(m_owner))
				return;
			if(!m_owner.IsUnderMyControl)
				return;
			if(m_owner.Hp.RawValue >= TotalMaxHp.Int)
				return;

			int cureHp = 0;

			// Each source is checked on its own, so a negative flat value cannot cancel a positive
			// percentage.
			if(m_incHpPerHit.Int > 0)
				cureHp += m_incHpPerHit.Int;
			if(m_incHpPerHitPercent.Raw > 0)
				cureHp += m_incHpPerHitPercent.RateInt(TotalMaxHp);

			if(cureHp > 0)
				m_owner.CureHpAndSendPacket(cureHp, true);
		}

		/// <summary>
		/// Heals a share of TotalMaxHp on a kill when m_incHpPerKillPercent is positive, behind the
		/// same owner, control and full-hp guards as OnHitSuccess. A share that comes out at zero
		/// or less sends nothing.
		/// </summary>
		public void KillAndCureHp()
		{
			if(Util.IsNull(m_owner))
				return;
			if(!m_owner.IsUnderMyControl)
				return;
			if(m_owner.Hp.RawValue >= TotalMaxHp.Int)
				return;

			if(m_incHpPerKillPercent.Raw > 0)
			{
				int cureHp = m_incHpPerKillPercent.RateInt(TotalMaxHp);
				if(cureHp > 0)
					m_owner.CureHpAndSendPacket(cureHp, true);
			}
		}
	}
}
