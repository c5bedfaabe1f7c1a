/*
 * Confirm message for a skill mastery type change that carries only a result; IsSuccess checks it
 * against SUCCESS, and MessageIndex exposes it as an integer, 0 for SUCCESS.
 */
namespace ServerLibrary.Packets
{
    public class SkillMasteryTypeChangeConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public PacketID ID { get { return PacketID.SkillMasteryTypeChangeConfirm; } }

        public bool IsSuccess { get { return Result == ResultType.SUCCESS; } }

        public int MessageIndex { get { return (int)Result; } }

        public enum ResultType
        {
            SUCCESS,
        }

        public ResultType Result;
    }
}
