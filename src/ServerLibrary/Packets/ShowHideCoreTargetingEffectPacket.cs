/*
 * Pairs a NetID with a ShouldShow flag under PacketID.ShowHideCoreTargetingEffect; the
 * two-argument constructor sets both, while the empty one leaves the flag false.
 */
using System;

namespace ServerLibrary.Packets
{
    public class ShowHideCoreTargetingEffectPacket : IPacket
    {
        public NetID NetID;
        public Boolean ShouldShow;

        public ShowHideCoreTargetingEffectPacket( NetID netID, Boolean shouldShow )
        {
            this.NetID = netID;
            this.ShouldShow = shouldShow;
        }

        public ShowHideCoreTargetingEffectPacket()
        {
        }

        public PacketID ID
        {
            get { return PacketID.ShowHideCoreTargetingEffect; }
        }
    }
}
