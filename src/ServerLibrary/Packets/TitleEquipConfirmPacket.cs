/*
 * Reply to a title equip request, with an integer result code and the title table ID now equipped;
 * it has no success-check members.
 */
using Assets.Script.Engine;
using UnityEngine;

namespace ServerLibrary.Packets
{
    public class TitleEquipConfirmPacket : IPacket
    {
        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.TitleEquipConfirm; }
        }

        #endregion

        public int TitleEquipResult;
        public int CurrentTitleTableID;
    }
}
