/*
 * Party invite sources, plus a struct pairing a member's network ID, user info and online flag;
 * being a struct, it is copied on assignment.
 */
using ServerLibrary.Packets;

namespace Assets.Script.Engine
{
    public enum PartyInviteType
    {
        Village,
        Friend,
        Guild,
    }

    public struct PartyMemberInfo
    {
        public NetID netID;
        public UserInfo userInfo;
        public bool isOnline;
    }
}
