/*
 * Byte-backed reward kinds; NoneSetting is 0 and so the default, and Max is 4.
 */
namespace ServerLibrary.Packets
{
    public enum GuardinRewardType : byte
    {
        NoneSetting,
        Default,
        StageClear,
        NewUser,
        Max
    }
}
