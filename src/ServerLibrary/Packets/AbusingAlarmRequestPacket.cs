/*
 * Request packet carrying an abuse type code and a tool-info string, plus the request key it draws
 * from the base class when built.
 */
namespace ServerLibrary.Packets
{
    class AbusingAlarmRequestPacket : AbstractRequestPacket, IPacket
    {
        public ABUSING_TYPE AbusingType;
        public string ToolInfo;

        public PacketID ID { get { return PacketID.AbusingAlarmRequest; } }

        public enum ABUSING_TYPE
        {
            ABUSING_MEMMORY         = 0,
            ABUSING_INVALID_RECEIPT = 1,
            ABUSING_VIRTUAL_MACHINE = 2,
        }
    }
}
