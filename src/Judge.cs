using Assets.Script.Engine;
using DefeatTables;
using ServerLibrary.Packets;
using UnityEngine;

/// <summary>
/// The combat rulings: how much a hit deals, whether it is critical or missed, what it reflects,
/// and how the target reacts. Percent stats are in percent (5 is 5%); damage adjust percents are
/// out of 100 (100 leaves the damage as it is).
/// </summary>
public static class Judge
{
	// A critical hit deals this percent before the critical damage stats.
	const float BaseCriticalDamagePercent = 150f;

	static readonly DefeatTable g_toSemiBoss = new ToSemiBossMonster();
	static readonly DefeatTable g_toBoss = new ToBossMonster();
	static readonly DefeatTable g_toRaid = new ToRaidMonster();
	static readonly DefeatTable g_toChapterBoss = new ToChapterBossMonster();

	/// <summary>
	/// The attack's, the hit's and the deal's adjust percents together: 50 of 200 of 100 gives 100.
	/// </summary>
	public static float GetTotalDamageAdjustPercent(float attackPercent, float hitPercent, float dealPercent)
	{
		return attackPercent * hitPercent * dealPercent / 10000f;
	}

	/// <summary>
	/// A creature with its own reaction rank turns the hit's defeat into the one its defeat table
	/// gives for the attack's priority; an ordinary creature takes it as it is, and one that never
	/// reacts takes none.
	/// </summary>
	public static DefeatType GetDefeatResult(AttackTable.AttackPriority attackPriority, CreatureDefeatAction defeatAction, DefeatType defeat)
	{
		switch (defeatAction)
		{
			case CreatureDefeatAction.SemiBoss: return g_toSemiBoss.Get(attackPriority, defeat);
			case CreatureDefeatAction.Boss: return g_toBoss.Get(attackPriority, defeat);
			case CreatureDefeatAction.RaidBoss: return g_toRaid.Get(attackPriority, defeat);
			case CreatureDefeatAction.ChapterBoss: return g_toChapterBoss.Get(attackPriority, defeat);
			case CreatureDefeatAction.None: return DefeatType.None;
			default: return defeat;
		}
	}

	/// <summary>
	/// offence × adjust percent, raised by the attacker's damage stats (all, long or short range,
	/// skill, against bosses and raids), cut by the target's defence in proportion
	/// (offence / (offence + defence)) and by its damage reduction stats; a critical (not against a
	/// guard) deals 150% plus the attacker's and less the target's critical damage stats. At least 1.
	/// </summary>
	public static int GetDamage(int offence, float damageAdjustPercent, CreatureScript attacker, CreatureScript target, bool isLongRange,
		AttackTable.AttackPriority attackPriority, bool isGuarding, out bool isCritical)
	{
		isCritical = false;
		float damage = offence * damageAdjustPercent / 100f;

		float incPercent = 0f;
		if (!Util.IsNull(attacker))
		{
			CreatureStat stat = attacker.Stat;
			incPercent += stat.IncDamagePercent.Float;
			incPercent += isLongRange ? stat.IncLongDamagePercent.Float : stat.IncShortDamagePercent.Float;
			if (attackPriority == AttackTable.AttackPriority.Skill || attackPriority == AttackTable.AttackPriority.Special)
				incPercent += stat.IncSkillDamagePercent.Float;
			if (!Util.IsNull(target))
			{
				if (target.CreatureType == CreatureType.RaidBossMonster)
					incPercent += stat.IncOffenceToRaidPercent.Float;
				else if (target.CreatureType.IsBoss())
					incPercent += stat.IncOffenceToBossPercent.Float;
			}
		}
		damage += CommonMath.PercentValue(damage, incPercent);

		if (!Util.IsNull(target))
		{
			CreatureStat stat = target.Stat;
			float defence = stat.FinalDefenceValue;
			if (!Util.IsNull(attacker))
			{
				if (attacker.CreatureType == CreatureType.RaidBossMonster)
					defence += CommonMath.PercentValue(defence, stat.IncDefenceToRaidPercent.Float);
				else if (attacker.CreatureType.IsBoss())
					defence += CommonMath.PercentValue(defence, stat.IncDefenceToBossPercent.Float);
			}
			if (defence > 0f && offence > 0)
				damage = damage * offence / (offence + defence);

			float decPercent = stat.DecDamagePercent.Float + (isLongRange ? stat.DecLongDamagePercent.Float : stat.DecShortDamagePercent.Float);
			damage -= CommonMath.PercentValue(damage, Mathf.Min(decPercent, 100f));
		}

		if (!Util.IsNull(attacker) && !isGuarding)
		{
			float criticalPercent = attacker.Stat.CriticalHitPercent.Float;
			if (attackPriority == AttackTable.AttackPriority.Normal)
				criticalPercent += attacker.Stat.IncCriticalNormalAttackPercent.Float;
			if (!Util.IsNull(target))
				criticalPercent -= target.Stat.CriticalResistPercent.Float;

			if (Random.Range(0f, 100f) < criticalPercent)
			{
				isCritical = true;
				float criticalDamagePercent = BaseCriticalDamagePercent + attacker.Stat.IncCriticalDamagePercent.Float;
				if (!Util.IsNull(target))
					criticalDamagePercent -= target.Stat.DecCriticalDamagePercent.Float;
				damage = CommonMath.PercentValue(damage, Mathf.Max(100f, criticalDamagePercent));
			}
		}

		return Mathf.Max(1, Mathf.RoundToInt(damage));
	}

	/// <summary>
	/// The target's avoid percent less the attacker's hit rate percent is its chance to miss.
	/// </summary>
	public static bool IsAvoid(CreatureScript target, CreatureScript attacker)
	{
		if (Util.IsNull(target))
			return false;

		float avoidPercent = target.Stat.AvoidPercent.Float;
		if (!Util.IsNull(attacker))
			avoidPercent -= attacker.Stat.IncHitRatePercent.Float;

		return avoidPercent > 0f && Random.Range(0f, 100f) < avoidPercent;
	}

	/// <summary>
	/// The part of the damage the reflector sends back: its reflect percent and the one for the
	/// hit's range.
	/// </summary>
	public static int GetReflectDamage(CreatureScript attacker, CreatureScript reflector, int damage, bool isLongRange)
	{
		if (Util.IsNull(reflector))
			return 0;

		CreatureStat stat = reflector.Stat;
		float percent = stat.ReflectPercent.Float + (isLongRange ? stat.ReflectLongPercent.Float : stat.ReflectShortPercent.Float);
		if (percent <= 0f)
			return 0;

		return CommonMath.PercentValue(damage, percent);
	}
}
