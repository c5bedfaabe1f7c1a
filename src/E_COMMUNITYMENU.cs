/// <summary>
/// Community menu entries as powers of two so they combine bitwise; BlockFriend is
/// InviteFriend|WaitAnswerFriend, value 12.
/// </summary>
public enum E_COMMUNITYMENU
{
    ShowInformation  = 1,
    VisitCampFire    = 2,   // Atypically Join
    InviteFriend     = 4,
    WaitAnswerFriend = 8,
    SendWhisper      = 16,
    FriendlyMatch    = 32,
    BlockUser        = 64,
    UnBlockUser      = 128,
    BlockFriend      = InviteFriend | WaitAnswerFriend,     // InviteFriend + WaitAnswerFriend
}
