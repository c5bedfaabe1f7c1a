/*
 * Pairs a map ID with its clear level for a client update.
 */
namespace ServerLibrary.Packets
{
    public class ClientUpdaterMap
    {
        public MapID _MapID;
        public MapClearLevel _MapClearLevel;
    }
}
