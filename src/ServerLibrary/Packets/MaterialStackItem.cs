/*
 * Internal material record: target stack item, count, remaining seconds, a limit type byte and a
 * delete time.
 */
namespace ServerLibrary.Packets
{
    struct MaterialStackItem
    {
        public StackItemTableID TargetItemTableID;
        public int Count;
        public int RemainSec;
        public byte LimitType;
        public long DeleteTime;
    }
}
