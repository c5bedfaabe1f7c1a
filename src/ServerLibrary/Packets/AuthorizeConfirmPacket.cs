/*
 * Login reply that hands the client its starting state: user name, creatures, currencies, mail,
 * friend lists, attendance, missions, shops, guild, events, tickets, dispatch maps, accrue info
 * and server time. Success means ResultCode is SUCCESS.
 */
using System;

namespace ServerLibrary.Packets
{
    public class AuthorizeConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public enum ResultCodeEnum : byte
        {
            SUCCESS,
            FAIL,
        };

        public enum EventType : byte
        {
            NewUser,
            Comeback,
            EventReward,
            Package,
        }

        public ResultCodeEnum ResultCode;
        public string UserName;
        public CreatureInfo[] CreatureInfos;
        public int ClassID;
        public Gold Gold;
        public Gem Gem;
        public MailBoxInfo[] MailBoxInfos;
        public FriendInfo[] ToFriendInfos;
        public FriendInfo[] RequestFriendInfos;
        public FriendInfo[] InvitedFriendInfos;
        public SByte AttendCount;
        public bool AttendReward;
        public int AttendRewardID;
        /// <summary>
        /// One attendance entry for an event type; both AttendInfos and PurchaseAttendInfos use it.
        /// </summary>
        public struct AttendInfo
        {
            public EventType EventType;
            public SByte AttendCount;
            public int EventRewardTableID;
        }
        public AttendInfo[] AttendInfos;
        public AttendInfo[] PurchaseAttendInfos;
        public int HonorPoint;
        public MissionInfoKey[] RewardAvailableMissions;
        public FreeShopInfo[] FreeShopInfos;
        public GuildID GuildID;
        public int GuildLeaveRemainSec;
        public EventInfo[] EventInfos;
        /// <summary>
        /// Server time as a long; this packet does not fix its unit or epoch.
        /// </summary>
        public long ServerTime;
        public UserTicketInfo[] UserTicketInfos;
        public DispatchMapInfo[] _DispatchMapInfos;
        public AccrueInfo AccrueInfo;
        public int SurveyID;

        public PacketID ID { get { return PacketID.AuthorizeConfirm; } }
        public bool IsSuccess { get { return ResultCode == ResultCodeEnum.SUCCESS; } }
        /// <summary>
        /// The byte value of the result code, so SUCCESS gives 0 and FAIL gives 1, since the enum
        /// starts at zero.
        /// </summary>
        public int MessageIndex { get { return (byte)ResultCode; } }
    }
}
