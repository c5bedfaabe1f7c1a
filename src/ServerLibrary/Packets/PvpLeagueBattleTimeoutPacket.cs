/*
 * Carries two HP values, MyHP and OtherHP, as plain ints.
 */
namespace ServerLibrary.Packets
{
    public class PvpLeagueBattleTimeoutPacket : IPacket
    {
        public int MyHP;
        public int OtherHP;

        public PvpLeagueBattleTimeoutPacket(int myHP, int otherHP)
        {
            MyHP = myHP;
            OtherHP = otherHP;
        }

        /// <summary>
        /// PacketFactory requires it; both HP fields then read 0.
        /// </summary>
        public PvpLeagueBattleTimeoutPacket()
        {
        }

        public PacketID ID { get { return PacketID.PvpLeagueBattleTimeout; } }
    }
}
