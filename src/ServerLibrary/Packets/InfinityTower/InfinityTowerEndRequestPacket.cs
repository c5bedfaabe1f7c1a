
/*
 * Request payload with a stage number, play time in milliseconds, a cancel flag and a
 * BattleResult. The parameterless constructor leaves every field at its default, while the
 * four-argument one sets all four fields.
 */
using Assets.Script.Engine;

namespace ServerLibrary.Packets.InfinityTower
{
	public class InfinityTowerEndRequestPacket : AbstractRequestPacket, IPacket
	{
		public InfinityTowerEndRequestPacket()
		{
		}

		public InfinityTowerEndRequestPacket(int stage, int playtimeMillisecond, bool canceled, BattleResult battleResult)
		{
			this.Stage = stage;
			this.PlayTimeMillisecond = playtimeMillisecond;
            this.Canceled = canceled;
			this.BattleResult = battleResult;
		}

        public PacketID ID
        {
            get { return PacketID.InfinityTowerEndRequest; }
        }

        public int Stage;
        public int PlayTimeMillisecond;
        public BattleResult BattleResult;
        public bool Canceled;

    }
}
