
/*
 * Request payload with a stage, play time in milliseconds, a cancel flag and a BattleResult under
 * the InfinityTowerEnd_2_Request ID. The parameterless constructor leaves these fields at their
 * defaults, while the four-argument one sets them all.
 */
using Assets.Script.Engine;

namespace ServerLibrary.Packets.InfinityTower
{
    public class InfinityTowerEnd_2_RequestPacket : AbstractRequestPacket, IPacket
    {
        public InfinityTowerEnd_2_RequestPacket()
        { }

        public InfinityTowerEnd_2_RequestPacket(int stage, int playtimeMillisecond, bool canceled, BattleResult battleResult)
        {
            Stage = stage;
            PlayTimeMillisecond = playtimeMillisecond;
            Canceled = canceled;
            this.BattleResult = battleResult;
        }

        public PacketID ID
        {
            get { return PacketID.InfinityTowerEnd_2_Request; }
        }

        public int Stage;
        public int PlayTimeMillisecond;
        public BattleResult BattleResult;
        public bool Canceled;
    }
}
