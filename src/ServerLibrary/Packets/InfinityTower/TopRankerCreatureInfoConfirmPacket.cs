/*
 * Carries one CreatureInfo with a plain success flag; IsSuccess returns that flag, and
 * MessageIndex is always -1.
 */
namespace ServerLibrary.Packets.InfinityTower
{
    public class TopRankerCreatureInfoConfirmPacket : IPacket, ISuccessCheckPacket
	{

        public PacketID ID
        {
            get { return PacketID.TopRankerCreatureInfoConfirm; }
        }

        public bool Success;
        public CreatureInfo CreatureInfo;

        public bool IsSuccess
        {
            get { return Success; }
        }

        public int MessageIndex
        {
            get { return -1; }
        }

    }
}
