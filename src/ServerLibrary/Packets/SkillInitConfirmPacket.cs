/*
 * Internal response with a ResultType, the init type, byte tab indices, remaining SP and Gold;
 * IsSuccess is true only for SUCCESS, and MessageIndex returns Result as an int.
 */
using System;

namespace ServerLibrary.Packets
{
    class SkillInitConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public SkillInitConfirmPacket.ResultType Result;
        public SkillInitType SkillInitType;
        public Byte[] TabIndices;
        public Int32 RemainSP;
        public Gold Gold;

        public SkillInitConfirmPacket()
        {
        }

        public PacketID ID
        {
            get
            {
                return PacketID.SkillInitConfirm;
            }
        }

        public bool IsSuccess
        {
            get
            {
                return this.Result == ResultType.SUCCESS;
            }
        }

        public int MessageIndex
        {
            get
            {
                return ( int ) Result;
            }
        }

        /// <summary>
        /// SUCCESS is 0, the default value of Result.
        /// </summary>
        public enum ResultType : int
        {
            SUCCESS,
        }
    }
}
