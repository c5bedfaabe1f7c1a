/*
 * Chat channels as single bits from 2 up to 512, which combine into masks.
 */
namespace Assets.Script.Engine
{
    public enum ChatType
    {
        System = 2,

        ServerNotice = 4,

        Village = 8,

        Party = 16,
        Guild = 32,
        Whisper = 64,

        Adventure = 128,
        Combat = 256,
        GuildAgit = 512,

        /// <summary>
        /// All sums to 494 and leaves out Party and GuildAgit. Input sums to 1016 and leaves out
        /// System and ServerNotice.
        /// </summary>
        All = System | ServerNotice | Village | Guild | Whisper | Adventure | Combat,

        Input = Village | Party | Guild | Whisper | Adventure | Combat | GuildAgit,
    }
}
