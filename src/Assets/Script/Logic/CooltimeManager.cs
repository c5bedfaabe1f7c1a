/*
 * Tracks cooldowns for five combat buttons (Skill1, Skill2, Command, SupportSkill, Guard), each
 * with a fixed slot in parallel arrays that hold its maximum streak count, its current charges,
 * its remaining uses and an optional CoolingInfo timer. UseSkill spends a use and a charge and
 * creates a timer that does not count yet, and StartSkillCooling later starts it. StartCooling
 * instead creates a running timer and zeros the charges. Update runs once per frame: each finished
 * timer returns one charge and restarts until the charges reach the maximum, and then the slot is
 * emptied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Script.Engine;
using UnityEngine;

namespace Assets.Script.Logic
{
    public class CooltimeManager
    {
        /// <summary>
        /// One countdown timer. LeftTime only falls while the timer is started, and m_prevLeftTime
        /// holds time carried over from the timer it replaced.
        /// </summary>
        class CoolingInfo
        {
            bool m_started;
            float m_coolTime;
            float m_prevLeftTime;

            /// <summary>
            /// LeftTime starts at the full cooltime unless prevLeftTime is above float.Epsilon. For
            /// example, cooltime 10 with prevLeftTime 3.5 gives LeftTime 3.5. The timer stays idle
            /// unless start is true.
            /// </summary>
            public CoolingInfo(float cooltime, float prevLeftTime, bool start = false)
            {
                m_coolTime = cooltime;
                m_prevLeftTime = prevLeftTime;

                LeftTime = m_coolTime;
                if (m_prevLeftTime > float.Epsilon)
                {
                    LeftTime = m_prevLeftTime;
                }

                m_started = start;
            }

            /// <summary>
            /// LeftTime : 아직 남은 시간
            /// </summary>
            public float LeftTime { get; private set; }

            /// <summary>
            /// An unstarted timer keeps its LeftTime however many frames pass.
            /// </summary>
            public void Update(float deltaTime)
            {
                if (!m_started)
                {
                    return;
                }

                DecreaseLeftTime(deltaTime);
            }

            /// <summary>
            /// This can only raise LeftTime: with LeftTime 4 and time 2 it stays 4. The result is
            /// not capped by m_coolTime.
            /// </summary>
            public void SetMoreLeftTime(float time)
            {
                LeftTime = Mathf.Max(LeftTime, time);
            }

            /// <summary>
            /// 쿨타임 감소시키기
            /// </summary>
            public void DecreaseLeftTime(float deltaTime)
            {
                // Clamping at zero keeps oversized reductions from going negative, so IsDone sees
                // exactly 0.
                LeftTime = Mathf.Max(LeftTime - deltaTime, 0);
            }

            public void IncreaseLeftTime(float deltaTime)
            {
                // Increases are capped at the current cooltime, so LeftTime never exceeds a full
                // cycle here.
                LeftTime = Mathf.Min(LeftTime + deltaTime, m_coolTime);
            }

            /// <summary>
            /// The new cooltime is compared exactly, so an equal value adds nothing. Otherwise the
            /// player's flat increase, plus the per-button increase for Skill1, Skill2 or Command,
            /// is added to LeftTime, capped by the new cooltime. For example, a new cooltime of 12
            /// with LeftTime 5, IncCoolTimeSec 2 and IncSkill1CoolTimeSec 1 gives 8. These stats
            /// come from the engine's player, not from the manager's m_stat.
            /// </summary>
            public void ChangeCoolTime(float coolTime, CombatButtonType buttonType)
            {
                if (m_coolTime == coolTime)
                    return;

                var stat = Engine.Engine.Instance.Player.Stat;

                m_coolTime = coolTime;

                IncreaseLeftTime(stat.IncCoolTimeSec.Int);

                switch (buttonType)
                {
                    case CombatButtonType.Skill1: IncreaseLeftTime(stat.IncSkill1CoolTimeSec.Int); break;
                    case CombatButtonType.Skill2: IncreaseLeftTime(stat.IncSkill2CoolTimeSec.Int); break;
                    case CombatButtonType.Command: IncreaseLeftTime(stat.IncCommandSkillCoolTimeSec.Int); break;
                }

                if (LeftTime > m_coolTime)
                {
                    LeftTime = m_coolTime;
                }
            }


            /// <summary>
            /// IsDone requires the timer to be started, so a zero-length timer built by UseSkill is
            /// not done until StartSkillCooling starts it.
            /// </summary>
            public bool IsDone { get { return m_started && LeftTime <= 0; } }

            /// <summary>
            /// 쿨타임 시작하기
            /// </summary>
            /// <param name="reset">초기화할껀지</param>
            public void Start(bool reset)
            {
                m_started = true;
                // With reset, the timer reloads a full cycle, or the carried-over time if one is
                // still stored. Update clears that time first, so a restart there always loads the
                // full cooltime.
                if (reset)
                {
                    LeftTime = m_coolTime;
                    if (m_prevLeftTime > float.Epsilon)
                    {
                        LeftTime = m_prevLeftTime;
                    }
                }
            }

            /// <summary>
            /// Update calls this once the timer finishes, so that later restarts do not reuse the
            /// carried-over time.
            /// </summary>
            public void ClearPrevLeftTime()
            {
                m_prevLeftTime = 0;
            }
        }

        readonly CreatureStat m_stat;

        CoolTime m_coolTime;
        /// <summary>
        /// Charge capacity per slot, in the slot order of GetIndex. The Guard slot holds -1 when
        /// the combat type matches none of the rolling data.
        /// </summary>
        readonly int[] m_maxStreakCounts;
        /// <summary>
        /// Current charges. UseSkill and StartCooling lower them, and Update adds one per finished
        /// timer.
        /// </summary>
        readonly int[] m_availableCounts;
        /// <summary>
        /// Remaining uses per slot. -1 means unlimited, because UseSkill only decrements positive
        /// values.
        /// </summary>
        readonly int[] m_avaliableUseCounts;
        /// <summary>
        /// One timer per slot, null while the slot is not cooling.
        /// </summary>
        readonly CoolingInfo[]  m_coolingInfos;

        public CooltimeManager(CoolTime coolTime, CreatureStat stat)
        {
            m_stat = stat;
            m_coolTime = coolTime;

            // With -1, a finished Guard timer never satisfies the restart test in Update, so its
            // slot is emptied after one cycle.
            int pvpMaxStreakCount = -1;
            if (CombatTypeHelper.IsPvpType(Engine.Engine.Instance.CombatType))
            {
                pvpMaxStreakCount = Engine.Engine.Instance.DataManager.m_rollingCoolTimePvp.MaxStreakCount;
            }
            else if (Engine.Engine.Instance.CombatType == CombatType.FreeForAll)
            {
                pvpMaxStreakCount = Engine.Engine.Instance.DataManager.m_rollingCoolTimeFreeForAll.MaxStreakCount;
            }
            else if (Engine.Engine.Instance.CombatType == CombatType.GuildBattle)
            {
                pvpMaxStreakCount = Engine.Engine.Instance.DataManager.m_rollingCoolTimeGuildBattle.MaxStreakCount;
            }
            else if (Engine.Engine.Instance.CombatType == CombatType.GuildWarFare)
            {
                pvpMaxStreakCount = Engine.Engine.Instance.DataManager.m_rollingCoolTimeGuildWarFare.MaxStreakCount;
            }

            // The array order must match GetIndex: index 4 is Guard.
            m_maxStreakCounts = new int[]
            {
                coolTime.Skill1.MaxStreakCount,
                coolTime.Skill2.MaxStreakCount,
                coolTime.CommandSkill.MaxStreakCount,
                coolTime.SupportSkill.MaxStreakCount,
                pvpMaxStreakCount
            };

            var maxUseCounts = new int[]
            {
                coolTime.Skill1.MaxUseCount,
                coolTime.Skill2.MaxUseCount,
                coolTime.CommandSkill.MaxUseCount,
                coolTime.SupportSkill.MaxUseCount,
                -1 // Pvp Guard는 최대 사용갯수가 없음.
            };

            // Charges start full. They are copies, so Clear can refill them from
            // m_maxStreakCounts.
            m_availableCounts = new int[m_maxStreakCounts.Length];
            m_maxStreakCounts.CopyTo(m_availableCounts, 0);

            m_avaliableUseCounts = new int[maxUseCounts.Length];
            maxUseCounts.CopyTo(m_avaliableUseCounts, 0);

            m_coolingInfos = new CoolingInfo[maxUseCounts.Length];
        }

        /// <summary>
        /// Returns null for any button outside the five slots, and callers treat that as having no
        /// cooldown.
        /// </summary>
        public CoolTimeInfo GetCoolTimeInfo(CombatButtonType buttonType)
        {
            switch (buttonType)
            {
                case CombatButtonType.Skill1: return m_coolTime.Skill1;
                case CombatButtonType.Skill2: return m_coolTime.Skill2;
                case CombatButtonType.Command: return m_coolTime.CommandSkill;
                case CombatButtonType.SupportSkill: return m_coolTime.SupportSkill;
                // Guard uses the same mode's rolling cooldown data as its streak count. Other
                // combat types use the PvP data.
                case CombatButtonType.Guard:
                    if (CombatTypeHelper.IsPvpType(Engine.Engine.Instance.CombatType))
                        return Engine.Engine.Instance.DataManager.m_rollingCoolTimePvp;
                    if (Engine.Engine.Instance.CombatType == CombatType.FreeForAll)
                        return Engine.Engine.Instance.DataManager.m_rollingCoolTimeFreeForAll;
                    if (Engine.Engine.Instance.CombatType == CombatType.GuildBattle)
                        return Engine.Engine.Instance.DataManager.m_rollingCoolTimeGuildBattle;
                    if (Engine.Engine.Instance.CombatType == CombatType.GuildWarFare)
                        return Engine.Engine.Instance.DataManager.m_rollingCoolTimeGuildWarFare;
                    return Engine.Engine.Instance.DataManager.m_rollingCoolTimePvp;
            }

            return null;
        }

        /// <summary>
        /// Maps a button to its slot in every array, or -1 for any other button. It covers the same
        /// buttons as GetCoolTimeInfo, so a non-null info implies a valid index.
        /// </summary>
        int GetIndex(CombatButtonType buttonType)
        {
            switch (buttonType)
            {
                case CombatButtonType.Skill1: return 0;
                case CombatButtonType.Skill2: return 1;
                case CombatButtonType.Command: return 2;
                case CombatButtonType.SupportSkill: return 3;
                case CombatButtonType.Guard: return 4;
            }

            return -1;
        }

        /// <summary>
        /// Unmapped buttons report false.
        /// </summary>
        public bool CheckUseCoolTime(CombatButtonType buttonType)
        {
            var coolTimeInfo = GetCoolTimeInfo(buttonType);
            if (coolTimeInfo == null)
                return false;

            return coolTimeInfo.UseCoolTime;
        }

        /// <summary>
        /// The reduction percent is subtracted from 100 before it is passed to
        /// CommonMath.PercentValue, so a 25 percent reduction passes 75. The flat increases are
        /// added as truncated integers. SupportSkill and Guard get only the general increase. The
        /// final clamp keeps negative increases from giving a negative cooltime.
        /// </summary>
        float GetFullCoolTime(CoolTimeInfo coolTimeInfo, CombatButtonType combatButtonType)
        {
            float calculatedCoolTime = coolTimeInfo.TotalCoolTime.Float;

            calculatedCoolTime = CommonMath.PercentValue(calculatedCoolTime, 100 - m_stat.DecCooltimePercent.Float);
            calculatedCoolTime += m_stat.IncCoolTimeSec.Int;

            switch (combatButtonType)
            {
                case CombatButtonType.Skill1: calculatedCoolTime += m_stat.IncSkill1CoolTimeSec.Int; break;
                case CombatButtonType.Skill2: calculatedCoolTime += m_stat.IncSkill2CoolTimeSec.Int; break;
                case CombatButtonType.Command: calculatedCoolTime += m_stat.IncCommandSkillCoolTimeSec.Int; break;
            }

            calculatedCoolTime = Mathf.Max(0, calculatedCoolTime);

            return calculatedCoolTime;
        }

        /// <summary>
        /// 쿨타임 시작하기
        /// </summary>
        public void StartCooling(CombatButtonType buttonType, bool forceCoolTime = false, float forceCooltimeSec = 10)
        {
            // Puts the button straight into a running cooldown with the full or forced duration.
            // Any existing timer is replaced and its left time discarded. Buttons with UseCoolTime
            // false are ignored.
            var coolTimeInfo = GetCoolTimeInfo(buttonType);
            if(coolTimeInfo == null)
                return;

            if(!coolTimeInfo.UseCoolTime)
                return;

            int index = GetIndex(buttonType);
            // Zeroing the charges means Update must complete one timer per charge before the
            // button is full again.
            m_availableCounts[index] = 0;

            float calculatedCoolTime;
            if (forceCoolTime)
            {
                calculatedCoolTime = forceCooltimeSec;
            }
            else
            {
                calculatedCoolTime = GetFullCoolTime(coolTimeInfo, buttonType);
            }

            m_coolingInfos[index] = new CoolingInfo(calculatedCoolTime, 0, true);
        }

        /// <summary>
        /// 사용 가능 갯수 안에 있는지 체크
        /// </summary>
        public bool CanUse(CombatButtonType buttonType)
        {
            int index = GetIndex(buttonType);
            if(index == -1)
                return true;

            if (m_avaliableUseCounts[index] == -1)
                return true;

            return m_avaliableUseCounts[index] > 0;
        }

        public void UseSkill(CombatButtonType buttonType, bool zeroCooltime = false)
        {
            // The use count drops only when it is positive, so unlimited (-1) and exhausted (0)
            // stay as they are. The charge and timer steps run only for buttons that use a
            // cooldown.
            int index = GetIndex(buttonType);
            CoolTimeInfo coolTimeInfo = GetCoolTimeInfo(buttonType);
            if (coolTimeInfo == null)
                return;

            if (m_avaliableUseCounts[index] > 0)
                m_avaliableUseCounts[index]--;

            if(!coolTimeInfo.UseCoolTime)
            {
                return;
            }

            // 이전 쿨타임에 갯수를 빼줌.
            m_availableCounts[index]--;

            // The new timer takes the full cooltime but resumes from the old timer's left time.
            // For example, 3 seconds left with a full cooltime of 10 gives LeftTime 3 now, then 10
            // after Update restarts it. The timer is not started, so it holds still until
            // StartSkillCooling.
            float calculatedCoolTime = GetFullCoolTime(coolTimeInfo, buttonType);

            float prevLeftTime = 0;
            if (m_coolingInfos[index] != null)
            {
                prevLeftTime = m_coolingInfos[index].LeftTime;
            }
            
            // Both zero give LeftTime 0, so the first Update after the timer starts completes it.
            if (zeroCooltime)
            {
                calculatedCoolTime = 0;
                prevLeftTime = 0;
            }

            m_coolingInfos[index] = new CoolingInfo(calculatedCoolTime, prevLeftTime);

            if (Engine.Engine.Instance.UIContainer.CombatHUDScene != null)
            {
                Engine.Engine.Instance.UIContainer.CombatHUDScene.SetSkillActivating(buttonType, true);
            }
        }

        /// <summary>
        /// SupportSkill is not refreshed here.
        /// </summary>
        public void RefreshCoolAndCoolingTime()
        {
            RefreshCoolAndCoolingTime(CombatButtonType.Skill1);
            RefreshCoolAndCoolingTime(CombatButtonType.Skill2);
            RefreshCoolAndCoolingTime(CombatButtonType.Command);
            RefreshCoolAndCoolingTime(CombatButtonType.Guard);
        }

        /// <summary>
        /// Recomputes the full cooltime from current stats and table data and pushes it into the
        /// existing timer. Slots without a timer are skipped.
        /// </summary>
        public void RefreshCoolAndCoolingTime(CombatButtonType buttonType)
        {
            int index = GetIndex(buttonType);

            var coolTimeInfo = GetCoolTimeInfo(buttonType);
            if (coolTimeInfo == null)
                return;
                         
            if (m_coolingInfos[index] == null)
                return;    

            var calculatedCoolTime = GetFullCoolTime(coolTimeInfo, buttonType);

            m_coolingInfos[index].ChangeCoolTime(calculatedCoolTime, buttonType);

        }

        /// <summary>
        /// Starts the timer that UseSkill prepared without resetting its LeftTime, and clears the
        /// HUD's activating state. The NaN default keeps the cooltime as it is. Any other value is
        /// capped at TotalCoolTime and applied through ChangeCoolTime, which also adds the stat
        /// increases to LeftTime.
        /// </summary>
        public void StartSkillCooling(CombatButtonType buttonType, float coolTime = Single.NaN, float maxDetachTime = 0)
        {
            var coolTimeInfo = GetCoolTimeInfo(buttonType);
            if (coolTimeInfo == null)
                return;

            if(!coolTimeInfo.UseCoolTime)
                return;

            int index = GetIndex(buttonType);
            
            var coolingInfo = m_coolingInfos[index];
            if (coolingInfo == null)
                return;
    

            if (!Single.IsNaN(coolTime))
            {
                // 남은쿨타임이 전체 쿨타임보다 클 수 없음.
                if (coolTimeInfo.TotalCoolTime.Float <= coolTime)
                {
                    coolTime = coolTimeInfo.TotalCoolTime.Float;
                }

                coolingInfo.ChangeCoolTime(coolTime, buttonType);
            }
            
            coolingInfo.Start(false);

            if (Engine.Engine.Instance.UIContainer.CombatHUDScene != null)
            {
                Engine.Engine.Instance.UIContainer.CombatHUDScene.SetSkillActivating(buttonType, false);
            }
        }

        
        /// <summary>
        /// Unmapped buttons report zero charges.
        /// </summary>
        public int GetAvailableCount(CombatButtonType buttonType)
        {
            int index = GetIndex(buttonType);
            if (index == -1)
                return 0;

            return m_availableCounts[index];
        }

        public int GetMaxStreakCount(CombatButtonType buttonType)
        {
            int index = GetIndex(buttonType);
            if (index == -1)
                return 0;

            return m_maxStreakCounts[index];
        }

        /// <summary>
        /// Example with a maximum of 2: two uses leave 0 charges. The first finished timer raises
        /// the charges to 1, which is below 2, so the timer restarts with a full cycle. The next
        /// finish raises them to 2 and empties the slot.
        /// </summary>
        public void Update()
        {
            float deltaTime = Engine.Engine.Instance.DeltaTime;

            for (int i = 0; i < m_coolingInfos.Length; i++)
            {                
                var coolingInfo = m_coolingInfos[i];
                if (coolingInfo == null)
                    continue;
                
                coolingInfo.Update(deltaTime);

                if (coolingInfo.IsDone)
                {
                    m_availableCounts[i]++;
                    // Clearing before Start(true) makes the restart load the full cooltime rather
                    // than the time carried over by UseSkill.
                    m_coolingInfos[i].ClearPrevLeftTime();

                    if (m_availableCounts[i] < m_maxStreakCounts[i])
                    {
                        m_coolingInfos[i].Start(true);
                    }
                    else
                    {
                        m_coolingInfos[i] = null;
                    }
                }
            }
        }

        /// <summary>
        /// A button with no uses left shows no countdown, even if its timer is still present.
        /// Unlimited buttons (-1) still show their timer.
        /// </summary>
        public float GetCoolingTime(CombatButtonType buttonType)
        {
            int index = GetIndex(buttonType);
            if (index == -1)
                return 0;

            if (m_avaliableUseCounts[index] == 0)
                return 0;

            if (m_coolingInfos[index] == null)
                return 0;

            return m_coolingInfos[index].LeftTime;
        }

        /// <summary>
        /// Drops every timer and refills the charges. Remaining use counts are not restored.
        /// </summary>
        public void Clear()
        {
            for (int i = 0; i < m_coolingInfos.Length; i++)
            {
                m_coolingInfos[i] = null;
            }

            m_maxStreakCounts.CopyTo(m_availableCounts, 0);
        }

        /// <summary>
        /// LeftTime clamps at zero, and a started timer then completes on the next Update.
        /// </summary>
        public void DecreaseCoolingTime(CombatButtonType type, float decreaseTime)
        {
            int index = GetIndex(type);

            CoolingInfo coolignInfo = m_coolingInfos[index];

            if (coolignInfo != null)
            {
                coolignInfo.DecreaseLeftTime(decreaseTime);
            }
        }

        public void IncreaseCoolingTime(CombatButtonType type, float increaseTime)
        {
            int index = GetIndex(type);

            CoolingInfo coolignInfo = m_coolingInfos[index];

            if (coolignInfo != null)
            {
                coolignInfo.IncreaseLeftTime(increaseTime);
            }
        }

        /// <summary>
        /// The amount is a percent of the Command table cooltime, whatever type is passed, not of
        /// the timer's own cooltime.
        /// </summary>
        public void DecreaseCoolingTimePercent(CombatButtonType type, float percent)
        {
            // command type만 가능.
            int index = GetIndex(type);
            CoolingInfo coolingInfo = m_coolingInfos[index];

            if (coolingInfo != null)
            {
                float decreaseAmount = CommonMath.PercentValue(m_coolTime.CommandSkill.Cooltime, percent);
                coolingInfo.DecreaseLeftTime(decreaseAmount);
            }            
        }

        /// <summary>
        /// The requested time is capped at TotalCoolTime, floored, and can only raise LeftTime. For
        /// example, 7.8 against LeftTime 5 gives 7, while LeftTime 9 stays 9. A NaN value fails the
        /// cap comparison and is then skipped by the IsNaN check.
        /// </summary>
        public void ChangeLeftCoolTime(CombatButtonType buttonType, float leftCoolTime)
        {
            var coolTimeInfo = GetCoolTimeInfo(buttonType);
            if (coolTimeInfo == null)
                return;

            int index = GetIndex(buttonType);

            var coolingInfo = m_coolingInfos[index];
            if (coolingInfo == null)
                return;

            // 남은쿨타임이 전체 쿨타임보다 클 수 없음.
            if (coolTimeInfo.TotalCoolTime.Float <= leftCoolTime)
            {
                leftCoolTime = coolTimeInfo.TotalCoolTime.Float;
            }
        	
			// charTable에 정수단위로 쿨타임이 잡혀있지 않은 캐릭터들이 있습니다. 단위 버림 처리합니다.
            if (!Single.IsNaN(leftCoolTime))
            {
                float time = Mathf.Floor(leftCoolTime);
                coolingInfo.SetMoreLeftTime(time);
            }
        }

        /// <summary>
        /// Only the table reference changes: the maximum counts set in the constructor stay as they
        /// were. Running timers keep their cooltime until RefreshCoolAndCoolingTime is called.
        /// </summary>
        public void RefreshCoolTime(CoolTime coolTime)
        {
            m_coolTime = coolTime;
        }
    }
}
