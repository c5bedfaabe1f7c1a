/*
 * Requests a name change, carrying the new name, a mail number and a selected class.
 */
namespace ServerLibrary.Packets
{
    public class NameChangeRequestPacket : AbstractRequestPacket, IPacket
    {
        public string ChangedName;
        public long   MailNO;
        public ClassID SelectedClassID;

        /// <summary>
        /// Takes mailNO as an int and widens it into the long field, so this constructor cannot
        /// pass numbers beyond the int range.
        /// </summary>
        public NameChangeRequestPacket(string changedName, int mailNO, ClassID classID)
        {
            ChangedName = changedName;
            MailNO = mailNO;
            SelectedClassID = classID;
        }

        public NameChangeRequestPacket() { }

        public PacketID ID { get { return PacketID.NameChangeRequest; } }
    }
}
