/*
 * Member grades run from Master 0 to Associate_Member 3, and Count is 4. Leader is declared after
 * Count, so it aliases Master without shifting Count.
 */
namespace ServerLibrary.Packets.Guild
{
    public enum GuildMemberGrade
    {
        Master = 0,
        Part_Master,
        Member,
        Associate_Member,
        Count,
        Leader = Master,
    }
}
