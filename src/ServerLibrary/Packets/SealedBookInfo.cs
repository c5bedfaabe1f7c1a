
/*
 * Plain container for a book ID, a socket count, per-socket types and stone IDs; the arrays start
 * null.
 */
namespace ServerLibrary.Packets
{
    public class SealedBookInfo
    {
        public int SealedBookID;
        public byte SealedBookSocketCount;
        public int[] SealedBookSocketType;
        public StackItemTableID[] SealedBookStones;

        public SealedBookInfo()
        {
        }
    }
}
