/*
 * Tracks regenerating play tickets. Server-sent TicketInfo and UserTicketInfo records are wrapped
 * in Ticket and UserTicket objects, stored in arrays indexed by the integer value of their type.
 * Update, driven by unscaled frame time, counts each ticket's timer down and adds one ticket when
 * the timer runs out, stopping at a per-type cap read from FormulaTable or the level table.
 * UseTicket spends one ticket and restarts the timer at the full interval. BackupPveTicket copies
 * the PVE user ticket into the PVE slot of the ticket array, which only happens once ticket infos
 * have been set before user ticket infos, and every Set registers a local push for its type.
 */
using ServerLibrary.Packets;
using Assets.Script.SocialPlatform;

namespace Assets.Script.Engine
{
    public class TicketManager
    {
        private TicketManager.Ticket[] m_tickets;
        private TicketManager.UserTicket[] m_userTickets;
        private int m_explorationDayTicket;

        public int ExplorationDayTicket
        {
            get
            {
                return this.m_explorationDayTicket;
            }
            set
            {
                this.m_explorationDayTicket = value;
            }
        }

        /// <summary>
        /// Seconds between regenerated tickets for a type. Types without their own case, such as
        /// PVE, fall back to Normal_Refresh_Sec.
        /// </summary>
        public static int TicketTypeIssueSec(TicketType type)
        {
            switch (type)
            {
                case TicketType.PVP:
                    return FormulaTable.Get(FormulaDataTitle.PvpLeague_Refresh_Sec).Value;
                case TicketType.DEFENCE:
                    return FormulaTable.Get(FormulaDataTitle.Defence_Refresh_Sec).Value;
                case TicketType.COOP:
                    return FormulaTable.Get(FormulaDataTitle.Coop_Refresh_Sec).Value;
                case TicketType.FREE_FOR_ALL:
                    return FormulaTable.Get(FormulaDataTitle.FreeForAll_Refresh_Sec).Value;
				case TicketType.GUILD_BATTLE:
					return FormulaTable.Get(FormulaDataTitle.GuildBattle_Refresh_Sec).Value;
                default:
                    return FormulaTable.Get(FormulaDataTitle.Normal_Refresh_Sec).Value;
            }
        }

        /// <summary>
        /// Regeneration cap for a ticket type. Ticket.Update freezes the timer once the count
        /// reaches it, and GetTicketCount reports it when no tickets have been set.
        /// </summary>
        public static int TicketTypeMaxCount(TicketType type)
        {
            // Counts the six player slots for which GetPlayerInfo returns null. When all six are
            // empty, the cap is 0 for every type.
            int count = 0;
            for (int i = 0; i < 6; ++i)
            {
                var ch = Engine.Instance.GetPlayerInfo(i);
                if (ch != null)
                    continue;
                ++count;
            }
            if (count == 6)
                return 0;

            switch (type)
            {
                case TicketType.PVE:
                    // The PVE cap follows progress: it is MaxStoryTicket from the level-table stat
                    // for the class and level of the highest-level character.
                    var info = Engine.Instance.GetMaxLevelCharacter();
                    LevelTable.Stat stat;
                    LevelTable.TryGetStat(info.ClassID, info.Level, out stat);
                    return stat.MaxStoryTicket;
                case TicketType.PVP:
                    return FormulaTable.Get(FormulaDataTitle.Max_PvpLeague_Ticket_Count).Value;
                case TicketType.DEFENCE:
                    return FormulaTable.Get(FormulaDataTitle.Max_Defence_Ticket_count).Value;
                case TicketType.COOP:
                    return FormulaTable.Get(FormulaDataTitle.Max_Coop_Ticket_Count).Value;
                case TicketType.FREE_FOR_ALL:
                    return FormulaTable.Get(FormulaDataTitle.Max_FreeForAll_Ticket_Count).Value;
				case TicketType.GUILD_BATTLE:
					return FormulaTable.Get(FormulaDataTitle.Max_GuildBattle_Ticket_Count).Value;
                // A cap of 0 makes Update return at once, so these types never regenerate.
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Both branches read Normal_Refresh_Sec, so every user ticket type regenerates at the same
        /// interval.
        /// </summary>
        public static int UserTicketTypeIssueSec(UserTicketType type)
        {
            switch (type)
            {
                case UserTicketType.PVE:
                    return FormulaTable.Get(FormulaDataTitle.Normal_Refresh_Sec).Value;
                default:
                    return FormulaTable.Get(FormulaDataTitle.Normal_Refresh_Sec).Value;
            }
        }

        /// <summary>
        /// Same empty-slot check and PVE cap as TicketTypeMaxCount. A GUILD_WARFARE user ticket
        /// caps at one, and other types cap at 0.
        /// </summary>
        public static int UserTicketTypeMaxCount(UserTicketType type)
        {
            int count = 0;
            for (int i = 0; i < 6; ++i)
            {
                var ch = Engine.Instance.GetPlayerInfo(i);
                if (ch != null)
                    continue;
                ++count;
            }
            if (count == 6)
                return 0;

            switch (type)
            {
                case UserTicketType.PVE:
                    var info = Engine.Instance.GetMaxLevelCharacter();
                    LevelTable.Stat stat;
                    LevelTable.TryGetStat(info.ClassID, info.Level, out stat);
                    return stat.MaxStoryTicket;
                case UserTicketType.GUILD_WARFARE:
                    return 1;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Rebuilds the whole array. Each ticket lands in the slot equal to its TicketType value,
        /// not its position in infos, so every type value must be below infos.Length. Slots left
        /// unfilled stay null and are skipped by Update.
        /// </summary>
        public void Set(TicketInfo[] infos)
        {
            this.m_tickets = new TicketManager.Ticket[infos.Length];
            for (int index = 0; index < this.m_tickets.Length; ++index)
            {
                TicketType ticketType = infos[index].TicketType;
                this.m_tickets[(int)ticketType] = new TicketManager.Ticket(infos[index]);
                LocalPushManager.Instance.AddLocalPushTicket(ticketType);
            }
        }

        /// <summary>
        /// Same type-indexed layout for user tickets. When the PVE entry arrives it is mirrored
        /// into the ticket array, but only if Set(TicketInfo[]) has already built that array.
        /// </summary>
        public void Set(UserTicketInfo[] infos)
        {
            this.m_userTickets = new TicketManager.UserTicket[infos.Length];
            for (int index = 0; index < this.m_userTickets.Length; ++index)
            {
                UserTicketType userTicketType = infos[index].UserTicketType;
                this.m_userTickets[(int)userTicketType] = new TicketManager.UserTicket(infos[index]);
                LocalPushManager.Instance.AddLocalPushTicket(userTicketType);
                if (userTicketType == UserTicketType.PVE)
                {
                    this.BackupPveTicket();
                }
            }
        }

        /// <summary>
        /// Copies the PVE user ticket's count, remaining seconds and update time into a new Ticket
        /// in the PVE slot, so both arrays report the same PVE state. It does nothing until both
        /// arrays exist, or when no PVE user ticket is stored.
        /// </summary>
        public void BackupPveTicket()
        {
            if (m_tickets == null || m_userTickets == null)
                return;

            if (m_userTickets[(int)UserTicketType.PVE] != null)
            {
                TicketInfo ticketInfo = new TicketInfo();
                ticketInfo.TicketType = TicketType.PVE;
                ticketInfo.TicketCount = m_userTickets[(int)UserTicketType.PVE].m_info.TicketCount;
                ticketInfo.RemainSec = m_userTickets[(int)UserTicketType.PVE].m_info.RemainSec;
                ticketInfo.UpdateTime = m_userTickets[(int)UserTicketType.PVE].m_info.UpdateTime;

                if (m_tickets == null)
                    return;
                Ticket ticket = new Ticket(ticketInfo);
                m_tickets[(int)TicketType.PVE] = ticket;
            }
        }

        /// <summary>
        /// After clearing, Update does nothing and the count getters fall back to the per-type
        /// caps. The other getters and the Use methods need Set to run again first.
        /// </summary>
        public void Clear()
        {
            m_tickets = null;
            m_userTickets = null;
        }

        /// <summary>
        /// Replaces a single ticket. It is ignored until Set(TicketInfo[]) has built the array.
        /// </summary>
        public void Set(TicketType ticketType, TicketInfo ticketInfo)
        {
            if (m_tickets == null)
                return;
            Ticket ticket = new Ticket(ticketInfo);
            m_tickets[(int)ticketType] = ticket;
            LocalPushManager.Instance.AddLocalPushTicket(ticketType);
        }

        /// <summary>
        /// Replaces a single user ticket and, for PVE, refreshes the mirrored ticket. It is ignored
        /// until Set(UserTicketInfo[]) has built the array.
        /// </summary>
        public void Set(UserTicketType userTicketType, UserTicketInfo userTicketInfo)
        {
            if (m_userTickets == null)
                return;
            UserTicket ticket = new UserTicket(userTicketInfo);
            m_userTickets[(int)userTicketType] = ticket;
            LocalPushManager.Instance.AddLocalPushTicket(userTicketType);

            if (userTicketType == UserTicketType.PVE)
            {
                this.BackupPveTicket();
            }
        }

        /// <summary>
        /// Only the type and count are filled in; the other fields keep their defaults, so the new
        /// UserTicket's timer starts from the default RemainSec.
        /// </summary>
        public void Set(UserTicketType userTicketType, int ticketCount)
        {
            UserTicketInfo ticketInfo = new UserTicketInfo();
            ticketInfo.UserTicketType = userTicketType;
            ticketInfo.TicketCount = ticketCount;
            this.Set(userTicketType, ticketInfo);
        }

        /// <summary>
        /// Needs both arrays. unscaledDeltaTime keeps regeneration at real-time speed when
        /// Time.timeScale is changed.
        /// </summary>
        public void Update()
        {
            if (this.m_tickets == null)
                return;
            if (this.m_userTickets == null)
                return;
            float delta = UnityEngine.Time.unscaledDeltaTime;
            for (int index = 0; index < this.m_tickets.Length; ++index)
            {
                if (this.m_tickets[index] == null)
                    continue;
                this.m_tickets[index].Update(delta);
            }
            for (int index = 0; index < this.m_userTickets.Length; ++index)
            {
                if (this.m_userTickets[index] == null)
                    continue;
                this.m_userTickets[index].Update(delta);
            }
        }

        /// <summary>
        /// Truncated to whole seconds. Unlike GetTicketCount there is no fallback, so the array
        /// must already be set.
        /// </summary>
        public int GetRemainSec(TicketType ticketType)
        {
            return this.m_tickets[(int)ticketType].RemainSec;
        }

        public int GetTicketCount(TicketType ticketType)
        {
            if(this.m_tickets == null)
                return TicketManager.TicketTypeMaxCount(ticketType);
            return this.m_tickets[(int)ticketType].Info.TicketCount;
        }

        /// <summary>
        /// Returns false and changes nothing when the count is 0.
        /// </summary>
        public bool UseTicket(TicketType ticketType)
        {
            return this.m_tickets[(int)ticketType].UseTicket();
        }

        public int GetUserTicketRemainSec(UserTicketType userticketType)
        {
            return this.m_userTickets[(byte)userticketType].RemainSec;
        }

        public int GetUserTicketCount(UserTicketType userticketType)
        {
            if (this.m_userTickets == null)
                return TicketManager.UserTicketTypeMaxCount(userticketType);
            return this.m_userTickets[(int)userticketType].m_info.TicketCount;
        }

        public bool UseUserTicket(UserTicketType userticketType)
        {
            return this.m_userTickets[(int)userticketType].UseTicket();
        }

        /// <summary>
        /// Countdown for one ticket type. m_remainSec is the float timer advanced each frame, while
        /// Info.RemainSec is only rewritten when a ticket is issued or spent.
        /// </summary>
        private class Ticket
        {
            public TicketInfo Info;
            private float m_remainSec;

            public Ticket(TicketInfo info)
            {
                this.Info = info;
                this.m_remainSec = (float)this.Info.RemainSec;
            }

            public int RemainSec
            {
                get
                {
                    return (int)this.m_remainSec;
                }
            }

            /// <summary>
            /// Example: count 2, cap 5, timer 0.3 and delta 0.5 give -0.2, so the count becomes 3
            /// and the timer restarts at the full interval. The overshoot is dropped, and at most
            /// one ticket is added per call.
            /// </summary>
            public void Update(float deltaTime)
            {
                int typeMaxCount = TicketManager.TicketTypeMaxCount(this.Info.TicketType);
                if (this.Info.TicketCount >= typeMaxCount)
                    return;
                this.m_remainSec -= deltaTime;
                if (this.m_remainSec > 0.0)
                    return;
                ++this.Info.TicketCount;
                this.m_remainSec = (float)TicketManager.TicketTypeIssueSec(this.Info.TicketType);
                this.Info.RemainSec = TicketManager.TicketTypeIssueSec(this.Info.TicketType);
            }

            /// <summary>
            /// Spending always restarts the timer at the full interval, even when the next ticket
            /// was almost regenerated.
            /// </summary>
            public bool UseTicket()
            {
                if (this.Info.TicketCount == 0)
                    return false;
                this.m_remainSec = (float)TicketManager.TicketTypeIssueSec(this.Info.TicketType);
                this.Info.RemainSec = TicketManager.TicketTypeIssueSec(this.Info.TicketType);
                this.Info.TicketCount = this.Info.TicketCount - 1;
                return true;
            }
        }

        /// <summary>
        /// Same countdown as Ticket, driven by the user-ticket cap and interval.
        /// </summary>
        private class UserTicket
        {
            public UserTicketInfo m_info;
            private float m_remainSec;

            public UserTicket(UserTicketInfo info)
            {
                this.m_info = info;
                this.m_remainSec = (float)info.RemainSec;
            }

            public int RemainSec
            {
                get
                {
                    return (int)this.m_remainSec;
                }
            }

            public void Update(float deltaTime)
            {
                int userTicketTypeMaxCount = TicketManager.UserTicketTypeMaxCount(this.m_info.UserTicketType);
                if (this.m_info.TicketCount >= userTicketTypeMaxCount)
                    return;
                this.m_remainSec -= deltaTime;
                if (this.m_remainSec > 0.0)
                    return;
                ++this.m_info.TicketCount;
                this.m_remainSec = (float)TicketManager.UserTicketTypeIssueSec(this.m_info.UserTicketType);
                this.m_info.RemainSec = TicketManager.UserTicketTypeIssueSec(this.m_info.UserTicketType);
            }

            public bool UseTicket()
            {
                if (this.m_info.TicketCount == 0)
                    return false;
                this.m_remainSec = (float)TicketManager.UserTicketTypeIssueSec(this.m_info.UserTicketType);
                this.m_info.RemainSec = TicketManager.UserTicketTypeIssueSec(this.m_info.UserTicketType);
                this.m_info.TicketCount = this.m_info.TicketCount - 1;
                return true;
            }
        }
    }
}
