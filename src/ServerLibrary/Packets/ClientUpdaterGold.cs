/*
 * Two gold values for a client update: an update amount and a total.
 */
namespace ServerLibrary.Packets
{
    public class ClientUpdaterGold
    {
        public Gold _UpdateGold;
        public Gold _TotalGold;
    }
}
