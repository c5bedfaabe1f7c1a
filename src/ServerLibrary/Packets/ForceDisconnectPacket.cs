/*
 * Tells a client it is being force-disconnected and gives the reason.
 */
using ServerLibrary;

namespace ServerLibrary.Packets
{
    public class ForceDisconnectPacket : IPacket
    {
        /// <summary>
        /// The enum is backed by a byte, so DuplicateConnection is 0 and Secession is 1. A new
        /// packet therefore defaults to DuplicateConnection.
        /// </summary>
        public enum Reason : byte
        {
            DuplicateConnection,
            Secession
        }
        public ForceDisconnectPacket.Reason DisconnectReason;

        public ForceDisconnectPacket()
        {}


        public PacketID ID
        {
            get { return PacketID.ForceDisconnect; }
        }
    }
}
