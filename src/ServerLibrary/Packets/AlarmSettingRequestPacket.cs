/*
 * Request carrying new SMS and push alarm settings along with the inherited request key.
 */
namespace ServerLibrary.Packets
{
    public class AlarmSettingRequestPacket : AbstractRequestPacket, IPacket
    {
        public AlarmInfo SmsAlarmInfo;
        public AlarmInfo PushAlarmInfo;

        public PacketID ID { get { return PacketID.AlarmSettingRequest; } }
    }
}
