/*
 * Timed option entry: OptionType from Assets.Script.Engine.Option, its stamp source, value,
 * remaining seconds and end time.
 */
using Assets.Script.Engine.Option;

namespace ServerLibrary.Packets
{
    public struct TimeOptionInfo
    {
        public OptionType OptionType;
        public TimeOptionStamp TimeOptionStamp;
        public int OptionValue;
        public int RemainSec;
        public long EndTime;
    }
}
