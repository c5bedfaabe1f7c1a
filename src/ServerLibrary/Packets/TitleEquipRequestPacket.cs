/*
 * Request to equip the title identified by TitleTableID, added to what the AbstractRequestPacket
 * base carries.
 */
using Assets.Script.Engine;
using UnityEngine;

namespace ServerLibrary.Packets
{
    public class TitleEquipRequestPacket : AbstractRequestPacket, IPacket
    {
        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.TitleEquipRequest; }
        }

        #endregion

        public int TitleTableID;
       
    }
}
