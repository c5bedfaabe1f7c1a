/*
 * Carries online friend entries, guild member invite entries and a Reflush flag. IsSuccess
 * compares Result with SUCCESS, and MessageIndex returns Result cast to int, 0 for SUCCESS.
 */
using ServerLibrary.Packets.Guild;
using System;

namespace ServerLibrary.Packets
{
    public class InviteMemberOnlineInfoConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public InviteMemberOnlineInfoConfirmPacket.ResultType Result;
        public FriendInfo[] FriendInfos;
        public GuildMemberInviteInfo[] GuildMemeberInfos;
        public bool Reflush;

        public PacketID ID
        {
            get { return PacketID.InviteMemberOnlineInfoConfirm; }
        }

        public enum ResultType
        {
            SUCCESS,
        }
        public bool IsSuccess
        {
            get { return Result.Equals(ResultType.SUCCESS); }
        }

        public int MessageIndex
        {
            get { return (int)Result; }
        }
    }
}
