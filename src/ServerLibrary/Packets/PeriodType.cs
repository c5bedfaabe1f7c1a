/*
 * Byte-backed duration kinds: Peroid 0 and Permanent 1.
 */
namespace ServerLibrary.Packets
{
    public enum PeriodType : byte
    {
        Peroid,
        Permanent
    }
}
