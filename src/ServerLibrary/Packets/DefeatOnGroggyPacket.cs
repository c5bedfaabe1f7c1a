/*
 * Carries only a creature's NetID under PacketID.DefeatOnGroggy; the parameterless constructor
 * leaves that NetID at its default.
 */
namespace ServerLibrary.Packets
{
    public class DefeatOnGroggyPacket : IPacket
    {
        public NetID NetID;

        public DefeatOnGroggyPacket(NetID netID)
        {
            NetID = netID;
        }

        public DefeatOnGroggyPacket()
        {

        }

        #region IPacket Implementation

        public PacketID ID { get { return PacketID.DefeatOnGroggy; } }

        #endregion
    }
}
