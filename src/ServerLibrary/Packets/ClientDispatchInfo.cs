/*
 * Dispatch map changes for the client: entries to upsert and entries to delete.
 */
namespace ServerLibrary.Packets
{
    public class ClientDispatchInfo
    {
        public DispatchMapInfo[] _UpsertItem;
        public DispatchMapInfo[] _DeleteItem;
    }
}
