/*
 * Identifies a ranker's creature by rank type, user ID and class ID. The three-argument
 * constructor fills these fields from its parameters, and the parameterless one leaves them at
 * their defaults.
 */
using Assets.Script.Common;

namespace ServerLibrary.Packets.InfinityTower
{
	public class TopRankerCreatureInfoRequestPacket : AbstractRequestPacket, IPacket
	{
		public TopRankerCreatureInfoRequestPacket()
        {
		}

        public TopRankerCreatureInfoRequestPacket(RankType rankerType, UserID userID, ClassID classid)
		{
            this.RankType = rankerType;
			this.UserID = userID;
			this.ClassID = classid;
		}

        public PacketID ID
        {
            get { return PacketID.TopRankerCreatureInfoRequest; }
        }

        public RankType RankType;
        public UserID UserID;
		public ClassID ClassID;
        
    }
}
