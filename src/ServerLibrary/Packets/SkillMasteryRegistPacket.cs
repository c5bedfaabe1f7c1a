/*
 * Request and confirm messages for registering up to four mastery IDs on a tab; the request
 * flattens a ServerSkillMasteryInfo's ID array into four fixed fields.
 */
using System;

namespace ServerLibrary.Packets
{
    public class SkillMasteryRegistRequestPacket : AbstractRequestPacket, IPacket
    {
        public PacketID ID { get { return PacketID.SkillMasteryRegistRequest; } }
        public byte TabIndex;
        public int SkillMasteryID_0;
        public int SkillMasteryID_1;
        public int SkillMasteryID_2;
        public int SkillMasteryID_3;

        /// <summary>
        /// Copies the IDs into a four-slot array pre-filled with -1, so {7, 9} gives 7, 9, -1, -1.
        /// A null ID array (an invalid info) throws NullReferenceException, and more than four IDs
        /// make Buffer.BlockCopy throw ArgumentException.
        /// </summary>
        public SkillMasteryRegistRequestPacket(ServerSkillMasteryInfo info)
        {
            TabIndex = info.TabIndex;

            int count = info.SkillMasteryIDs.Length;

            var ids = new int[] { -1, -1, -1, -1 };
            Buffer.BlockCopy(info.SkillMasteryIDs, 0, ids, 0, sizeof(int) * count);

            SkillMasteryID_0 = ids[0];
            SkillMasteryID_1 = ids[1];
            SkillMasteryID_2 = ids[2];
            SkillMasteryID_3 = ids[3];
        }

        public SkillMasteryRegistRequestPacket()
        {
        }
    }

    public class SkillMasteryRegistConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public PacketID ID { get { return PacketID.SkillMasteryRegistConfirm; } }

        public bool IsSuccess { get { return Result == ResultType.SUCCESS; } }

        public int MessageIndex { get { return (int)Result; } }

        public enum ResultType
        {
            SUCCESS,
        }

        public ResultType Result;
        public ServerSkillMasteryInfo SkillMasteryInfo;
    }
}
