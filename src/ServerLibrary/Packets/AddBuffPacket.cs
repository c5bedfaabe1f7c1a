/*
 * Announces a buff on an entity: the target and origin entity IDs, the buff type and level, a
 * generation counter and a seed damage value.
 */
namespace ServerLibrary.Packets
{
    public class AddBuffPacket : IPacket
    {
        public NetID NetID;
        public NetID OriginNetID;
        public BuffTypeID BuffTypeID;
        public int BuffLevel;
        public int CurrentGeneration;
        public int SeedDamage;

        public AddBuffPacket( NetID netId, NetID originNetId, BuffTypeID buffTypeID,
            int buffLevel, int currentGeneration, int seedDamage )
        {
            this.NetID = netId;
            OriginNetID             = originNetId;
            this.BuffTypeID         = buffTypeID;
            BuffLevel               = buffLevel;
            CurrentGeneration       = currentGeneration;
            SeedDamage              = seedDamage;
        }

        /// <summary>
        /// Leaves every field at its default, unlike the long constructor, which sets all six.
        /// </summary>
        public AddBuffPacket() { }

        public PacketID ID
        {
            get { return PacketID.AddBuff; }
        }
    }
}
