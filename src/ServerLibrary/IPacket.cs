namespace ServerLibrary
{
    /// <summary>
    /// One message of the wire. ID picks its reader and writer and is written first in its body.
    /// </summary>
    public interface IPacket
    {
        PacketID ID { get; }
    }
}
