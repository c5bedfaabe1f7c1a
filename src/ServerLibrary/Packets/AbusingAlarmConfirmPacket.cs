/*
 * Confirms an abusing alarm; it carries no data, always reports success and always gives message
 * index 0.
 */
namespace ServerLibrary.Packets
{
    class AbusingAlarmConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public AbusingAlarmConfirmPacket()
        {
        }

        public PacketID ID { get { return PacketID.AbusingAlarmConfirm; } }

        public bool IsSuccess { get { return true; } }
        public int MessageIndex
        {
            get { return 0; }
        }
    }
}
