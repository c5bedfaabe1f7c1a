/*
 * Reply to an alarm setting request; success comes from the Success flag, and the message index is
 * always -1.
 */
namespace ServerLibrary.Packets
{
    public class AlarmSettingConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public bool Success;

        public PacketID ID { get { return PacketID.AlarmSettingConfirm; } }
        public bool IsSuccess { get { return Success; } }
        public int MessageIndex { get { return -1; } }
    }
}
