/*
 * Guardian mission kinds, numbered Main 0, Sub 1, Normal 2 and Path 3.
 */
namespace ServerLibrary.Packets
{
    public enum GuardianMission_Type
    {
        Main,
        Sub,
        Normal,
        Path,
    }
}
