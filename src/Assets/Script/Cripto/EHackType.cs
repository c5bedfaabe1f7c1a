/*
 * Byte-sized hack categories. Each non-zero single value is its own bit, MASK_ANY sets all eight
 * bits, and HACK_NO_HACKING aliases NONE.
 */
namespace Assets.Script.Cripto
{
    public enum EHackType : byte
    {
        NONE         = 0,
        ETC          = 1,
        SPEED_SLOW   = 2,
        MEMORY_RW    = 4,
        MEMORY_RO    = 8,
        SPEED_FAST   = 16,
        DATA         = 32,
        MASK_ANY     = 255,
        HACK_NO_HACKING = NONE,
    }
}
