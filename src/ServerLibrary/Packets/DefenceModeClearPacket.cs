/*
 * Carries one byte of remaining stone HP and nothing else.
 */
namespace ServerLibrary.Packets
{
    public class DefenceModeClearPacket : IPacket
    {
        /// <summary>
        /// A byte, so values run from 0 to 255.
        /// </summary>
        public byte RemainStoneHP;

        public DefenceModeClearPacket(byte remainStoneHP)
        {
            RemainStoneHP = remainStoneHP;
        }

        public DefenceModeClearPacket()
        {
        }

        public PacketID ID { get { return PacketID.DefenceModeClear; } }
    }
}
