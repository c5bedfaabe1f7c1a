/*
 * Holds a trigger invoke packet together with a float elapsed time that starts at zero.
 */
using ServerLibrary.Packets;

namespace Assets.Script
{
    /// <summary>
    /// 발동기 패킷 정보.
    /// </summary>
    public class InvokePacketInfo
    {
        public InvokePacketInfo(TriggerInvoketPacket packet)
        {
            Packet = packet;
            ElapsedTime = 0f;
        }

        public TriggerInvoketPacket Packet { get; set; }

        public float ElapsedTime { get; set; }
    }
}
