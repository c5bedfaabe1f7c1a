/*
 * Signals the start of exploration mode in a multi battle. It carries no fields.
 */
namespace ServerLibrary.Packets
{
	public class MultiBattleExplorationModeStartPacket : IPacket
    {
        public MultiBattleExplorationModeStartPacket()
		{ }

		public PacketID ID
		{
            get { return PacketID.MultiBattleExplorationModeStart; }
		}
    }
}
