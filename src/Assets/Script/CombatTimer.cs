/*
 * A combat timer that counts up when no game time is set, or down from m_gameTime, adding
 * wall-clock ticks to secured storage only while it is enabled and not paused. Process takes the
 * tick delta since its previous call, updates the HUD, and fires time-based socket groups and,
 * once, the time-over event. In local modes it also stops the timer during user control halts and
 * resumes it afterward. The trigger events "Start" and "Stop" map to Begin and Stop, and the
 * socket groups are listed by name through IEventReceiverContainer.
 */
using Assets.Script.Cripto;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using UnityEngine;

namespace Assets.Script
{
    /// <summary>
    /// A group of sockets fired once when the timer passes m_time. m_used marks it as fired and is
    /// hidden from the inspector.
    /// </summary>
    [System.Serializable]
    public class EventReceiveSocketByTime
    {
        public float m_time;
        public EventReceiveSocket[] m_receiveSockets;
        [HideInInspector]public bool m_used;
    }

    public class CombatTimer : AbstractTriggerEventReceiver, IEventReceiverContainer
    {
        /// <summary>
        /// Marks that no reference tick is set, so the next Process measures from that moment and
        /// time spent stopped or paused is not counted.
        /// </summary>
        private const long NotSetTick = long.MinValue;

        public float m_gameTime;
        public GameResult m_gameResultWhenTimeOver;
        public string m_timeOverMsg;
        public EventReceiveSocketByTime[] m_receiveSockets;
        public event System.Action OnTimeOver;
        /// <summary>
        /// Running time accumulated in DateTime ticks of 100 ns each.
        /// </summary>
        private FLSecureLong m_elapsedTick;
        private long m_latestTick = NotSetTick;
        /// <summary>
        /// Set only when Process stopped the timer for a halt, so the resume restarts only a timer
        /// it stopped itself and not one stopped by the Stop trigger.
        /// </summary>
        private bool m_stopByUserControlHalt;
        private bool m_enabled;
        
        public GameResult GameResultWhenTimeOver { get { return m_gameResultWhenTimeOver; } }

        public bool IsTimeOver { get; private set; }

        public bool IsAscending { get; private set; }
        
        public int currentSecond { get; private set; }

        protected override void AwakeImpl()
        {
            CheckTimerType();
        }

        /// <summary>
        /// A game time of zero or less means the timer counts up.
        /// </summary>
        public void CheckTimerType()
        {
            IsAscending = (m_gameTime <= 0.0f);
        }

        /// <summary>
        /// Countdowns in Normal and weekday dungeon combat get AddCombatTime extra seconds, while
        /// counting-up timers are left alone. IsAscending was already fixed in Awake from the
        /// configured value.
        /// </summary>
        private void Start()
        {
            if (Engine.Engine.Instance.CombatType == CombatType.Normal ||
                Engine.Engine.Instance.CombatType == CombatType.WeekdayDungeon)
            {
                if (m_gameTime>0.0f)
                {
                    m_gameTime += Engine.Engine.Instance.AddCombatTime;
                }
            }
        }

        /// <summary>
        /// Index 0 and 1 follow the order of GetEventNames, and other indexes are ignored.
        /// </summary>
        public override void TriggerActivate(CreatureScript activator, GameObject trigger, int eventIndex)
        {
            switch (eventIndex)
            {
                case 0:
                    Begin();
                    break;
                case 1:
                    Stop();
                    break;
            }
        }

        protected override string[] GetEventNames()
        {
            return new[] { "Start", "Stop"};
        }

        /// <summary>
        /// Reads the wall clock rather than Unity time, so time scale has no effect; only
        /// differences between readings are used.
        /// </summary>
        private long Now { get { return System.DateTime.Now.Ticks; } }

        public void Process()
        {
            // The halt stop and resume applies only to non-network combat other than the infinity
            // tower.
            if (CombatTypeHelper.IsNetworkPlay(Engine.Engine.Instance.CombatType) == false
                && Engine.Engine.Instance.CombatType != CombatType.InfinityTower)
            {
                if (Engine.Engine.Instance.UserControlHalt.Halt)
                {
                    if (m_enabled)
                    {
                        m_stopByUserControlHalt = true;
                        Stop();
                    }
                }
                else if (m_enabled == false && m_stopByUserControlHalt)
                {
                    m_stopByUserControlHalt = false;
                    Begin();
                }
            }

            if (m_enabled == false)
            {
                ResetLatestTick();
                return;
            }

            if (Engine.Engine.Instance.IsPaused)
            {
                ResetLatestTick();
                return;
            }

            if (m_latestTick == NotSetTick)
            {
                m_latestTick = Now;
            }

            long delta = Now - m_latestTick;
            // A negative delta, from the clock moving back, adds nothing, but the reference tick
            // still moves forward.
            if (delta > 0)
            {
                m_elapsedTick.Value += delta;
            }
            m_latestTick = Now;
            currentSecond = GetGameTimeSec();
            SetHudTimer(currentSecond);
            CheckTimerEvent(currentSecond);
        }

        /// <summary>
        /// Skipped after time over, so the HUD keeps its last shown value.
        /// </summary>
        private void SetHudTimer(int value)
        {
            if (IsTimeOver)
            {
                return;
            }
            CombatHUDScene combatHUDScene = Engine.Engine.Instance.UIContainer.CombatHUDScene;
            if (combatHUDScene != null)
            {
                Engine.Engine.Instance.UIContainer.CombatHUDScene.SetTimer(IsAscending, Util.GetTimeString(value));
            }
        }

        /// <summary>
        /// The socket groups are checked before the time-over test on every call.
        /// </summary>
        private void CheckTimerEvent(long value)
        {
            TryCheckTimerEvent(value);
            // Time-over fires once, on the first Process that reaches zero. The HUD update is
            // skipped after that.
            if (IsAscending == false && value <= 0 && IsTimeOver == false)
            {
                IsTimeOver = true;
                if (OnTimeOver != null)
                {
                    OnTimeOver();
                }
                if (string.IsNullOrEmpty(m_timeOverMsg) == false)
                {
                    Engine.Engine.Instance.UIContainer.CreateIngameNotice(
                        true, 
                        m_timeOverMsg, 
                        null, 
                        string.Empty,
                        NoticeWindow.CloseType.Timer,
                        1.5f,
                        false,
                        1.0f);
                }
            }
        }

        /// <summary>
        /// The comparisons are strict. Counting down with m_time 30, a group fires when 29 seconds
        /// remain; counting up, it fires at second 31. Each group fires only once because of
        /// m_used.
        /// </summary>
        private void TryCheckTimerEvent(float gameTime)
        {
            if (m_receiveSockets == null) { return; }
            foreach (var checkSocket in m_receiveSockets)
            {
                if (checkSocket.m_used) { continue; }
                bool isChecked = false;
                if (IsAscending)
                {
                    if (gameTime > checkSocket.m_time)
                    {
                        isChecked = true;
                    }
                }
                else
                {
                    if (gameTime < checkSocket.m_time)
                    {
                        isChecked = true;
                    }
                }
                if (isChecked)
                {
                    checkSocket.m_used = true;
                    foreach(var receiveSocket in checkSocket.m_receiveSockets)
                    {
                        receiveSocket.Activate(Engine.Engine.Instance.Player, gameObject);
                    }
                }
            }
        }

        /// <summary>
        /// Elapsed running time in whole seconds whatever the direction, with the fraction dropped.
        /// </summary>
        public int GetElapsedSec()
        {
            return (int)(m_elapsedTick.Value / System.TimeSpan.TicksPerSecond);
        }

        /// <summary>
        /// Elapsed seconds are truncated first, and a countdown then subtracts them from m_gameTime
        /// and clamps at zero. For example, 60 s with 12.7 s elapsed gives 12, then 48.
        /// </summary>
        public int GetGameTimeSec()
        {
            long value = m_elapsedTick.Value;
            value /= System.TimeSpan.TicksPerSecond;
            if (IsAscending == false)
            {
                value = (long)(m_gameTime - value);
            }
            return Mathf.CeilToInt(Mathf.Max(value, 0));
        }

        /// <summary>
        /// Same steps in milliseconds: 60 s with 12,700 ms elapsed gives 47,300.
        /// </summary>
        public int GetTimeMilliSec()
        {
            long value = m_elapsedTick.Value;
            value /= System.TimeSpan.TicksPerMillisecond;
            if (IsAscending == false)
            {
                // m_gameTime is in seconds, so it is converted to milliseconds before the
                // elapsed milliseconds are taken off.
                value = (long)(m_gameTime * 1000.0f - value);
            }

            return Mathf.CeilToInt(Mathf.Max(value, 0));
        }

        /// <summary>
        /// Clearing the reference tick keeps the time before enabling out of the count, and calling
        /// Begin again while enabled does nothing.
        /// </summary>
        public void Begin()
        {
            if (m_enabled == false)
            {
                ResetLatestTick();
                m_enabled = true;
            }
        }

        /// <summary>
        /// Clears the reference tick so the next Begin starts measuring fresh.
        /// </summary>
        public void Stop()
        {
            if (m_enabled)
            {
                ResetLatestTick();
                m_enabled = false;
            }
        }

        private void ResetLatestTick()
        {
            m_latestTick = NotSetTick;
        }

        public enum GameResult
        {
            Victory,
            Defeat,
            None
        }


        /// <summary>
        /// Names each group "Time " plus its m_time for listing, and yields nothing when there are
        /// no groups.
        /// </summary>
        public System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, EventReceiveSocket[]>> EventReceiverSocketArrays
        {
            get
            {
                if (m_receiveSockets != null)
                {
                    for (int i = 0; i < m_receiveSockets.Length; i++)
                    {
                        string name = string.Format("Time {0}", m_receiveSockets[i].m_time);
                        yield return new System.Collections.Generic.KeyValuePair<string, EventReceiveSocket[]>(name,
                            m_receiveSockets[i].m_receiveSockets);
                    }
                }
            }
        }

        /// <summary>
        /// Replaces each group's socket array with the cleaner's result, skipping null groups and
        /// null arrays.
        /// </summary>
        public void EventReceiverSocketsCleaning()
        {
            if (m_receiveSockets != null)
            {
                for (int i = 0; i < m_receiveSockets.Length; ++i)
                {
                    EventReceiveSocketByTime sockets = m_receiveSockets[i];
                    if (sockets == null || sockets.m_receiveSockets == null)
                    {
                        continue;
                    }
                    sockets.m_receiveSockets = EventReceiverSocketsCleaner.Cleaning(sockets.m_receiveSockets);
                }
            }
        }
    }
}
