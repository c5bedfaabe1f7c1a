/*
 * Byte-backed shared storage kinds: PUT 0, POP 1, PLAYER_BAG 2.
 */
namespace Assets.Script.Common
{
    public enum SharedStorageType : byte
    {
        PUT,
        POP,
        PLAYER_BAG

    }
}
