using System.Reflection;
using System.Runtime.CompilerServices;
using Assets.Script.Engine;
using Assets.Script.Engine.Deals;
using Assets.Script.Engine.Option;
using UnityEngine;
using Xunit;
using Priority = AttackTable.AttackPriority;

public class BattleTests
{
	[Fact]
	public void AHitIsOffenceTimesTheAdjustPercentsAndBossesReactByTheirTables()
	{
		// An attack at 50% whose hit is 200% of a full deal: 100% of the offence.
		float adjust = Judge.GetTotalDamageAdjustPercent(50f, 200f, 100f);
		Assert.Equal(100f, adjust, 3);
		bool isCritical;
		Assert.Equal(240, Judge.GetDamage(240, adjust, null, null, false, Priority.Normal, false, out isCritical));
		Assert.False(isCritical);

		// A boss shrugs off a normal knockback but is stunned; a skill knocks it no further than a
		// flinch; a special knocks it down.
		Assert.Equal(DefeatType.None, Judge.GetDefeatResult(Priority.Normal, CreatureDefeatAction.Boss, DefeatType.Knockback));
		Assert.Equal(DefeatType.Stun, Judge.GetDefeatResult(Priority.Normal, CreatureDefeatAction.Boss, DefeatType.Stun));
		Assert.Equal(DefeatType.Defeat, Judge.GetDefeatResult(Priority.Skill, CreatureDefeatAction.Boss, DefeatType.Knockdown));
		Assert.Equal(DefeatType.Knockdown, Judge.GetDefeatResult(Priority.Special, CreatureDefeatAction.Boss, DefeatType.Knockdown));
	}

	[Fact]
	public void RaidBossesAndUnmovableCreaturesNeverReactAndOrdinaryOnesTakeTheHitAsItIs()
	{
		Assert.Equal(DefeatType.None, Judge.GetDefeatResult(Priority.Rare, CreatureDefeatAction.RaidBoss, DefeatType.Knockdown));
		Assert.Equal(DefeatType.None, Judge.GetDefeatResult(Priority.Rare, CreatureDefeatAction.None, DefeatType.Knockdown));
		Assert.Equal(DefeatType.FlyingDefeat, Judge.GetDefeatResult(Priority.Normal, CreatureDefeatAction.Original, DefeatType.FlyingDefeat));
		// A semi-boss softens a normal knockdown to a knockback; a dodged hit gives no reaction.
		Assert.Equal(DefeatType.Knockback, Judge.GetDefeatResult(Priority.Normal, CreatureDefeatAction.SemiBoss, DefeatType.Knockdown));
		Assert.Equal(DefeatType.None, Judge.GetDefeatResult(Priority.Avoid, CreatureDefeatAction.SemiBoss, DefeatType.Knockdown));
		// A reaction past the table's columns is no reaction, not a crash.
		Assert.Equal(DefeatType.None, Judge.GetDefeatResult(Priority.Skill, CreatureDefeatAction.Boss, DefeatType.KnockBackLight));
	}

	[Fact]
	public void ATinyHitStillDealsOne()
	{
		bool isCritical;
		Assert.Equal(1, Judge.GetDamage(3, 10f, null, null, true, Priority.Skill, true, out isCritical));
	}

	// A buff of a three-level data at the given level, as the buff list holds it.
	static Buff Held(BuffRenewType renew, int level)
	{
		BuffData data = new BuffData { Renew = renew, Levels = new BuffLevelData[3] };
		Buff buff = (Buff)RuntimeHelpers.GetUninitializedObject(typeof(Buff));
		typeof(Buff).GetField("m_data", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(buff, data);
		typeof(Buff).GetField("m_currentLevel", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(buff, level);
		return buff;
	}

	[Fact]
	public void ARenewedBuffTakesTheLevelItsRenewRuleGives()
	{
		int level = 2;
		Assert.True(Held(BuffRenewType.Add, 2).CanRenewal(ref level));
		Assert.Equal(3, level);

		level = 1;
		Assert.False(Held(BuffRenewType.GreaterEqual, 2).CanRenewal(ref level));
		level = 9;
		Assert.True(Held(BuffRenewType.GreaterEqual, 2).CanRenewal(ref level));
		Assert.Equal(3, level);

		level = 0;
		Assert.True(Held(BuffRenewType.PlusOne, 3).CanRenewal(ref level));
		Assert.Equal(3, level);
		Assert.True(Held(BuffRenewType.MinusOne, 3).CanRenewal(ref level));
		Assert.Equal(2, level);
		Assert.False(Held(BuffRenewType.MinusOne, 1).CanRenewal(ref level));
		Assert.True(Held(BuffRenewType.Half, 3).CanRenewal(ref level));
		Assert.Equal(1, level);
		Assert.False(Held(BuffRenewType.Half, 1).CanRenewal(ref level));
	}

	static void SetField(object target, string name, object value)
	{
		target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
	}

	// An attacker (its object left inactive, so none of its start runs) whose stats give the bonus deal radius.
	static CreatureScript AttackerWithBonusRadius(float bonus)
	{
		GameObject attackerObject = new GameObject("attacker");
		attackerObject.SetActive(false);
		CreatureScript attacker = attackerObject.AddComponent<CreatureScript>();
		CreatureStat stat = (CreatureStat)RuntimeHelpers.GetUninitializedObject(typeof(CreatureStat));
		ValueBlock radius = ValueBlock.Create(ValueBlock.StackedOrder.Maximum, ValueBlock.StackedOrder.Last);
		radius.AddFloatAppend(bonus);
		SetField(stat, "m_additionalDealRadius", radius);
		SetField(attacker, "m_stat", stat);
		return attacker;
	}

	[Fact]
	public void EverySphereOfADamageZoneTakesTheAttackersBonusRadiusOnce()
	{
		Assets.Script.Common.IEngine engine = Engine.Instance;
		// An engine made without its constructor: the deal reads only its frame times, and a constructed one would
		// subscribe its managers to the packets the later tests' engine receives.
		Engine.Instance = (Engine)RuntimeHelpers.GetUninitializedObject(typeof(Engine));
		GameObject zone = new GameObject("zone");
		CreatureScript attacker = AttackerWithBonusRadius(0.5f);
		try
		{
			zone.SetActive(false);
			SphereCollider authored = zone.AddComponent<SphereCollider>();
			authored.radius = 2f;
			DealDefineScript script = zone.AddComponent<DealDefineScript>();
			typeof(DealDefineScript).GetProperty("Attacker").SetValue(script, attacker);

			// Three spheres, one a fixed step, each lasting the zone's 10 s.
			DamageZoneDeal deal = new DamageZoneDeal(script, null, 10f, 1f, 3, 0f, Vector3.zero);
			for (int i = 0; i < 3; i++)
				deal.FixedUpdate();
			SphereCollider[] spheres = zone.GetComponents<SphereCollider>();
			Assert.Equal(new[] { 2.5f, 2.5f, 2.5f }, new[] { spheres[1].radius, spheres[2].radius, spheres[3].radius });

			// Its end gives the pooled object back its authored sphere.
			deal.OnDestroy();
			Assert.Equal(2f, authored.radius);
		}
		finally
		{
			Object.DestroyImmediate(zone);
			Object.DestroyImmediate(attacker.gameObject);
			Engine.Instance = engine;
		}
	}

	[Fact]
	public void AnOptionTakenOffWhileItsMasksAreOnHasThemResetAtTheirEnd()
	{
		GameObject creatureObject = new GameObject("creature");
		creatureObject.SetActive(false);
		CreatureScript creature = creatureObject.AddComponent<CreatureScript>();
		MaskCondition hitMasks = new MaskCondition();
		SetField(creature, "m_hitMaskCondition", hitMasks);
		SetField(creature, "m_dealMaskCondition", new MaskCondition());
		OptionGroupInstance group = new OptionGroupInstance(creature);
		OptionTableInfo info = new OptionTableInfo(new OptionTableID(OptionTableID.OptionCat.Item, 1), new OptionValue[0],
			Assets.Script.Engine.Effect.EffectTableID.Invalid, null, new[] { new AttackTable.Mask(3, 2) }, new AttackTable.Mask[0],
			OptionGroup.None, GradeType.None, OptionTableInfo.ApplyAllGame, null);
		IOptionHandle option = group.Add(info, false);

		group.StartHitAndDealMasks();
		Assert.Equal(2, hitMasks.GetLevel(3));
		// The item goes off while its masks are on; their end still puts them back.
		option.Dispose();
		group.EndHitAndDealMasks();
		Assert.Equal(0, hitMasks.GetLevel(3));
		Object.DestroyImmediate(creatureObject);
	}
}
