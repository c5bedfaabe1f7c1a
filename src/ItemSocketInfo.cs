/*
 * Holds a socket table ID and the maximum socket count for that entry.
 */
using Assets.Script.Engine.Option;

using ServerLibrary.Packets;

public class ItemSocketInfo
{
    public int TableID;
    public int SocketMaxCount;

    public ItemSocketInfo(int id, int socketMaxCount)
    {
        TableID = id;
        SocketMaxCount = socketMaxCount;
    }
}
