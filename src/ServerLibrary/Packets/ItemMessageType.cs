/*
 * Byte-backed item message kinds, Levelup 0 to Produced 4; ItemGetLevelUp aliases Levelup.
 */
namespace ServerLibrary.Packets
{
	public enum ItemMessageType : byte
    {
        Levelup,
        Reward,
        Coop,
        Shop,
        Produced,
        ItemGetLevelUp = Levelup,
    }
}
