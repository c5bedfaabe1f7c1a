/*
 * Carries an ActiviconState with a NetID that defaults to NetID.Invalid.
 */
namespace ServerLibrary.Packets
{
    public class MultiBattleActiviconPacket : IPacket
    {
        public NetID NetID = NetID.Invalid;
        public ActiviconState State;

        /// <summary>
        /// The field initializer still runs, so NetID stays Invalid unless set afterwards.
        /// </summary>
        public MultiBattleActiviconPacket(ActiviconState state)
        {
            this.State = state;
        }

        public MultiBattleActiviconPacket()
        {
        }

        public PacketID ID { get { return PacketID.MultiBattleActivicon; } }
    }
}
