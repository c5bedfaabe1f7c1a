/*
 * Request and confirm messages for resetting skill mastery. The request names an init type and a
 * tab, and the confirm returns a result, the resulting mastery infos and a client updater
 * notification.
 */
namespace ServerLibrary.Packets
{
    public class SkillMasteryInitRequestPacket : AbstractRequestPacket, IPacket
    {
        public PacketID ID { get { return PacketID.SkillMasteryInitRequest; } }
        public SkillInitType SkillInitType;
        public byte TabIndex;
    }

    public class SkillMasteryInitConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public PacketID ID { get { return PacketID.SkillMasteryInitConfirm; } }

        public bool IsSuccess { get { return Result == ResultType.SUCCESS; } }

        /// <summary>
        /// SUCCESS is the first member, so it maps to 0.
        /// </summary>
        public int MessageIndex { get { return (int)Result; } }

        public enum ResultType
        {
            SUCCESS,
        }

        public ResultType Result;
        public ServerSkillMasteryInfo[] SkillMasteryInfos;

        public ClientUpdaterNotifyPacket _ClientUpdater;
    }
}
