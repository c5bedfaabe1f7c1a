/*
 * Byte-backed user locations: NOT_INITIALIZED is 0, CAMP is 4, and CempFire aliases CAMP.
 */
namespace ServerLibrary.Packets
{
    public enum VillageUserState : byte
    {
        NOT_INITIALIZED = 0,
        VILLAGE_NORMAL = 1,
        VILLAGE_BATTLE,
        BATTLE,
        CAMP,
        AUCTION,
        AGIT,
        FARMVISIT,
        OUTSIDE,
        CempFire = CAMP,
    }
}
