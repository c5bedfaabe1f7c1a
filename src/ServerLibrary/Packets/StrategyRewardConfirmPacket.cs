/*
 * Reply packet with a result code, strategy point and step, plus a ClientUpdaterNotifyPacket from
 * which helpers pull gold, gem and mail updates.
 */
using System.Linq;

namespace ServerLibrary.Packets
{
    public class StrategyRewardConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public enum ResultType
        {
            SUCCESS = 0
        }

        public ResultType Result;
        public int StrategyPoint;
        public byte StrategyRewardStep;

        public ClientUpdaterNotifyPacket _ClientUpdater;

        public StrategyRewardConfirmPacket()
        {
        }

        public PacketID ID { get { return PacketID.StrategyRewardConfirm; } }
        public bool IsSuccess { get { return Result == ResultType.SUCCESS; } }
        public int MessageIndex { get { return (int)Result; } }

        /// <summary>
        /// Returns 0 when there are no gold entries, else the first entry's raw value; later
        /// entries are ignored, and _ClientUpdater with its _Golds must be non-null.
        /// </summary>
        public long GetUpdateGold()
        {
            if (!_ClientUpdater._Golds.Any())
            {
                return 0;
            }

            return _ClientUpdater._Golds[0]._UpdateGold.RawValue;
        }
        /// <summary>
        /// Same pattern as GetUpdateGold, reading the first gem entry or 0 when the list is empty.
        /// </summary>
        public long GetUpdateGem()
        {
            if (!_ClientUpdater._Gems.Any())
            {
                return 0;
            }

            return _ClientUpdater._Gems[0]._UpdateGem.RawValue;
        }
        /// <summary>
        /// Returns the updater's own array, so changes to it affect the packet.
        /// </summary>
        public MailBoxInfo[] getMailBoxInfos()
        {
            return _ClientUpdater._Mails;
        }
    }
}
