/*
 * Request and confirm messages for opening a skill mastery type; the confirm echoes the type and
 * carries a client updater notification alongside the result.
 */
namespace ServerLibrary.Packets
{
    public class SkillMasteryOpenRequestPacket : AbstractRequestPacket,IPacket
    {
        public PacketID ID { get { return PacketID.SkillMasteryOpenRequest; } }
        public SkillMasteryType SkillMasteryType;
    }

    public class SkillMasteryOpenConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public PacketID ID { get { return PacketID.SkillMasteryOpenConfirm; } }

        /// <summary>
        /// Only SUCCESS makes IsSuccess true, and MessageIndex reports it as 0.
        /// </summary>
        public bool IsSuccess { get { return Result == ResultType.SUCCESS; } }

        public int MessageIndex { get { return (int)Result; } }

        public enum ResultType
        {
            SUCCESS,
        }

        public ResultType Result;
        public SkillMasteryType SkillMasteryType;

        public ClientUpdaterNotifyPacket _ClientUpdater;
    }
}
