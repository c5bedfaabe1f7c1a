/*
 * Tracks, once per Update, whether the Command, Skill1 and Skill2 cooldowns are ready and which HP
 * band the creature is in. It applies or removes option buffs on the creature's
 * OptionBuffContainer only when those states change from the previous call. The previous states
 * live in the m_prev fields. While the creature is not under local control, Update only refreshes
 * them, so regaining control does not fire buffs for changes that happened meanwhile. When HP
 * drops across bands, each crossed band's buff is applied in turn; when HP rises, the buffs of
 * lower bands are removed.
 */
namespace Assets.Script.Engine
{
	public class BuffAutomata : IBuffAutomata
	{
		private readonly CreatureScript m_creature;
		private bool m_prevCommandCoolTimeIsFull;
		private bool m_prevSkill1CoolTimeIsFull;
		private bool m_prevSkill2CoolTimeIsFull;

		private HpThreshold m_prevHpThreshold;

		public BuffAutomata(CreatureScript creature)
		{
			m_creature = creature;
			m_prevCommandCoolTimeIsFull = false;
			m_prevSkill1CoolTimeIsFull = false;
			m_prevSkill2CoolTimeIsFull = false;
			// Starting at the lowest band means a first controlled check at any higher HP applies
			// no band buff, because the apply loop only runs downward, but it still strips the
			// lower-band buffs.
			m_prevHpThreshold = HpThreshold.LessEqualHp0;
		}

		/// <summary>
		/// Values increase as HP falls, which lets ApplyHpThresholdBuff count from the new band
		/// down to the old one. GetHpThreshold never returns Count.
		/// </summary>
		private enum HpThreshold
		{
			LessEqualHp100 = 0,
			LessEqualHp70,
			LessEqualHp50,
			LessEqualHp30,
			LessEqualHp20,
			LessEqualHp10,
			LessEqualHp0,
			Count,
		}

		/// <summary>
		/// Bands include their upper bound and are checked from the lowest up. For example, 0.25
		/// fails &lt;= 0.2 and passes &lt;= 0.3, giving LessEqualHp30. Exactly 0.5 gives
		/// LessEqualHp50, and anything above 0.7, including values over 1, gives LessEqualHp100.
		/// </summary>
		private HpThreshold GetHpThreshold(float hpRate)
		{
			if (hpRate <= 0)
				return HpThreshold.LessEqualHp0;

			if (hpRate <= 0.1f)
				return HpThreshold.LessEqualHp10;

			if (hpRate <= 0.2f)
				return HpThreshold.LessEqualHp20;

			if (hpRate <= 0.3f)
				return HpThreshold.LessEqualHp30;

			if (hpRate <= 0.5f)
				return HpThreshold.LessEqualHp50;

			if (hpRate <= 0.7f)
				return HpThreshold.LessEqualHp70;

			return HpThreshold.LessEqualHp100;
		}

		/// <summary>
		/// "Full" means ready, with remaining cooling time at zero or below. Without a cooldown
		/// manager every button counts as not full, which makes AllSkillCooling true.
		/// </summary>
		private bool CoolTimeIsFull(CombatButtonType combatButtonType)
		{
			if (m_creature.CooltimeManager == null)
				return false;

			return (m_creature.CooltimeManager.GetCoolingTime(combatButtonType) <= 0);
		}

		public void Update()
		{
			if (m_creature.IsUnderMyControl)
			{
				// These two must run before the UpdateCoolTimeBuff calls, which overwrite the
				// m_prev flags they compare against; they never write those flags themselves.
				UpdateAllSkillChargeBuff();
				UpdateAllSkillCoolingBuff();
				UpdateCoolTimeBuff(CombatButtonType.Command,
								   Option.OptionBuff.ApplyCondition.CommandSkillCoolTimeFull,
								   Option.OptionBuff.ApplyCondition.CommandSkillCoolTimeNotFull,
								   ref m_prevCommandCoolTimeIsFull);
				UpdateCoolTimeBuff(CombatButtonType.Skill1,
								   Option.OptionBuff.ApplyCondition.Skill1CoolTimeFull,
								   Option.OptionBuff.ApplyCondition.Skill1CoolTimeNotFull,
								   ref m_prevSkill1CoolTimeIsFull);
				UpdateCoolTimeBuff(CombatButtonType.Skill2,
								   Option.OptionBuff.ApplyCondition.Skill2CoolTimeFull,
								   Option.OptionBuff.ApplyCondition.Skill2CoolTimeNotFull,
								   ref m_prevSkill2CoolTimeIsFull);
				// Passes damage 0 here. UpdateHpThresholdBuff is also public, so other callers can
				// pass a damage value through to ApplyFrom.
				UpdateHpThresholdBuff();
			}
			else
			{
				// Without control no buffs change. The stored states are kept current so the next
				// controlled frame compares against fresh values.
				m_prevCommandCoolTimeIsFull = CoolTimeIsFull(CombatButtonType.Command);
				m_prevSkill1CoolTimeIsFull = CoolTimeIsFull(CombatButtonType.Skill1);
				m_prevSkill2CoolTimeIsFull = CoolTimeIsFull(CombatButtonType.Skill2);
				m_prevHpThreshold = GetHpThreshold(m_creature.HpRate);
			}
		}

		/// <summary>
		/// Applies AllSkillCharge only when the three buttons become ready together, with at least
		/// one not ready last call. It removes AllSkillCharge when that combination breaks.
		/// </summary>
		private void UpdateAllSkillChargeBuff()
		{
			bool commandCoolTimeIsFull = CoolTimeIsFull(CombatButtonType.Command);
			bool skill1CoolTimeIsFull = CoolTimeIsFull(CombatButtonType.Skill1);
			bool skill2CoolTimeIsFull = CoolTimeIsFull(CombatButtonType.Skill2);

			bool prevAllSkillCharge = AllSkillCharge(m_prevCommandCoolTimeIsFull, m_prevSkill1CoolTimeIsFull, m_prevSkill2CoolTimeIsFull);
			bool curAllSkillCharge = AllSkillCharge(commandCoolTimeIsFull, skill1CoolTimeIsFull, skill2CoolTimeIsFull);

			if (prevAllSkillCharge == false && curAllSkillCharge == true)
			{
				m_creature.OptionBuffContainer.ApplyFrom(Option.OptionBuff.ApplyCondition.AllSkillCharge, 0);
			}

			if (prevAllSkillCharge == true && curAllSkillCharge == false)
			{
				m_creature.OptionBuffContainer.StealBuffFrom(Option.OptionBuff.ApplyCondition.AllSkillCharge);
			}
		}

		private static bool AllSkillCharge(bool commandCoolTimeIsFull, bool skill1CoolTimeIsFull, bool skill2CoolTimeIsFull)
		{
			return (commandCoolTimeIsFull && skill1CoolTimeIsFull && skill2CoolTimeIsFull);
		}

		/// <summary>
		/// Mirror of the charge check for the case where no button is ready. For example, previous
		/// flags (true, false, false) followed by all false applies AllSkillCooling once.
		/// </summary>
		private void UpdateAllSkillCoolingBuff()
		{
			bool commandCoolTimeIsFull = CoolTimeIsFull(CombatButtonType.Command);
			bool skill1CoolTimeIsFull = CoolTimeIsFull(CombatButtonType.Skill1);
			bool skill2CoolTimeIsFull = CoolTimeIsFull(CombatButtonType.Skill2);

			bool prevAllSkillCooling = AllSkillCooling(m_prevCommandCoolTimeIsFull, m_prevSkill1CoolTimeIsFull, m_prevSkill2CoolTimeIsFull);
			bool curAllSkillCooling = AllSkillCooling(commandCoolTimeIsFull, skill1CoolTimeIsFull, skill2CoolTimeIsFull);

			if (prevAllSkillCooling == false && curAllSkillCooling == true)
			{
				m_creature.OptionBuffContainer.ApplyFrom(Option.OptionBuff.ApplyCondition.AllSkillCooling, 0);
			}

			if (prevAllSkillCooling == true && curAllSkillCooling == false)
			{
				m_creature.OptionBuffContainer.StealBuffFrom(Option.OptionBuff.ApplyCondition.AllSkillCooling);
			}
		}

		private static bool AllSkillCooling(bool commandCoolTimeIsFull, bool skill1CoolTimeIsFull, bool skill2CoolTimeIsFull)
		{
			return (commandCoolTimeIsFull == false &&
					skill1CoolTimeIsFull == false &&
				    skill2CoolTimeIsFull == false);
		}

		/// <summary>
		/// When the button becomes ready, this applies the full buff and removes the not-full one;
		/// when the button starts cooling, it does the reverse; when nothing changes, it does
		/// nothing. The ref flag is written each call so the next call compares against this one.
		/// </summary>
		private void UpdateCoolTimeBuff(CombatButtonType combatButtonType,
			                            Option.OptionBuff.ApplyCondition fullapplyCondition,
			                            Option.OptionBuff.ApplyCondition notFullapplyCondition,
			                            ref bool prevCoolTimeIsFull)
		{
			// Returning here also leaves the ref flag untouched.
			if (m_creature.CooltimeManager == null)
				return;

			bool curTimeFull = CoolTimeIsFull(combatButtonType);

			if (ThresholdCoolTimeFull(prevCoolTimeIsFull, curTimeFull))
			{
				m_creature.OptionBuffContainer.ApplyFrom(fullapplyCondition, 0);
				m_creature.OptionBuffContainer.StealBuffFrom(notFullapplyCondition);
			}
			else if (ThresholdCoolTimeNotFull(prevCoolTimeIsFull, curTimeFull))
			{
				m_creature.OptionBuffContainer.ApplyFrom(notFullapplyCondition, 0);
				m_creature.OptionBuffContainer.StealBuffFrom(fullapplyCondition);
			}

			prevCoolTimeIsFull = curTimeFull;
		}

		private bool ThresholdCoolTimeNotFull(bool prevCoolTimeFull, bool curCoolTimeFull)
		{
			return (prevCoolTimeFull == true && curCoolTimeFull == false);
		}

		private static bool ThresholdCoolTimeFull(bool prevCoolTimeFull, bool curCoolTimeFull)
		{
			return (prevCoolTimeFull == false && curCoolTimeFull == true);
		}

		/// <summary>
		/// Acts only on a band change. m_prevHpThreshold is stored after applying, so
		/// ApplyHpThresholdBuff still sees the old band.
		/// </summary>
		public void UpdateHpThresholdBuff(int damage = 0)
		{
			if (m_creature.IsUnderMyControl == false)
				return;

			HpThreshold curHpThreshold = GetHpThreshold(m_creature.HpRate);
			if (curHpThreshold == m_prevHpThreshold)
				return;

			ApplyHpThresholdBuff(curHpThreshold, damage);

			// The band is stored even outside combat, where ApplyHpThresholdBuff does nothing, so
			// a band crossed outside combat does not get its buff later.
			m_prevHpThreshold = curHpThreshold;
		}

		private void ApplyHpThresholdBuff(HpThreshold hpThreshold, int damage)
		{
			if (Engine.Instance.SceneLogicType != SceneLogicType.Combat)
				return;

			// Walks from the new band back toward the old one, excluding the old one. For example,
			// old LessEqualHp70 (1) and new LessEqualHp20 (4) gives i = 4, 3, 2, which applies
			// Hp20, Hp30 and Hp50. When HP rises, i starts below the old band and the loop does
			// nothing.
			for (HpThreshold i = hpThreshold; i > m_prevHpThreshold; i--)
			{
				Option.OptionBuff.ApplyCondition condition = Option.OptionBuff.ApplyCondition.Start;
				if (HpThreadholdToApplyCondition(i, out condition))
				{
					m_creature.OptionBuffContainer.ApplyFrom(condition, damage);
				}
			}

			// Runs on drops and rises alike. At a given band it removes the buffs of all lower
			// bands, so rising from the 30 band to the 70 band removes Hp10 through Hp50.
			RemoveUnderHpThreshold(hpThreshold);
		}

		/// <summary>
		/// LessEqualHp10 and LessEqualHp0 have no lower band listed, and FatalInjury is never
		/// removed here.
		/// </summary>
		private void RemoveUnderHpThreshold(HpThreshold hpThreshold)
		{
			switch (hpThreshold)
			{
				case HpThreshold.LessEqualHp10:
					break;

				case HpThreshold.LessEqualHp20:
					m_creature.OptionBuffContainer.StealBuffExceptForAutoMata(Option.OptionBuff.ApplyCondition.Hp10);
					break;

				case HpThreshold.LessEqualHp30:
					m_creature.OptionBuffContainer.StealBuffExceptForAutoMata(Option.OptionBuff.ApplyCondition.Hp10,
																			  Option.OptionBuff.ApplyCondition.Hp20);
					break;

				case HpThreshold.LessEqualHp50:
					m_creature.OptionBuffContainer.StealBuffExceptForAutoMata(Option.OptionBuff.ApplyCondition.Hp10,
																			  Option.OptionBuff.ApplyCondition.Hp20,
																			  Option.OptionBuff.ApplyCondition.Hp30);
					break;

				case HpThreshold.LessEqualHp70:
					m_creature.OptionBuffContainer.StealBuffExceptForAutoMata(Option.OptionBuff.ApplyCondition.Hp10,
																			  Option.OptionBuff.ApplyCondition.Hp20,
																			  Option.OptionBuff.ApplyCondition.Hp30,
																			  Option.OptionBuff.ApplyCondition.Hp50);
					break;

				case HpThreshold.LessEqualHp100:
					m_creature.OptionBuffContainer.StealBuffExceptForAutoMata(Option.OptionBuff.ApplyCondition.Hp10,
																			  Option.OptionBuff.ApplyCondition.Hp20,
																			  Option.OptionBuff.ApplyCondition.Hp30,
																			  Option.OptionBuff.ApplyCondition.Hp50,
																			  Option.OptionBuff.ApplyCondition.Hp70);
					break;

				case HpThreshold.Count:
				case HpThreshold.LessEqualHp0:
					break;
			}
		}

		/// <summary>
		/// Returns false for LessEqualHp100 and Count, so the top band applies nothing.
		/// LessEqualHp0 maps to FatalInjury.
		/// </summary>
		private bool HpThreadholdToApplyCondition(HpThreshold threshold, out Option.OptionBuff.ApplyCondition condition)
		{
			switch (threshold)
			{
				case HpThreshold.LessEqualHp100:
					{
						condition = Option.OptionBuff.ApplyCondition.Start;
						return false;
					}

				case HpThreshold.LessEqualHp70:
					{
						condition = Option.OptionBuff.ApplyCondition.Hp70;
						return true;
					}

				case HpThreshold.LessEqualHp50:
					{
						condition = Option.OptionBuff.ApplyCondition.Hp50;
						return true;
					}

				case HpThreshold.LessEqualHp30:
					{
						condition = Option.OptionBuff.ApplyCondition.Hp30;
						return true;
					}

				case HpThreshold.LessEqualHp20:
					{
						condition = Option.OptionBuff.ApplyCondition.Hp20;
						return true;
					}

				case HpThreshold.LessEqualHp10:
					{
						condition = Option.OptionBuff.ApplyCondition.Hp10;
						return true;
					}

				case HpThreshold.LessEqualHp0:
					{
						condition = Option.OptionBuff.ApplyCondition.FatalInjury;
						return true;
					}

				default:
					{
						condition = Option.OptionBuff.ApplyCondition.Start;
						return false;
					}
			}
		}
	}//end of class
}//end of namespace
