/*
 * Two gem values for a client update: an update amount and a total.
 */
namespace ServerLibrary.Packets
{
    public class ClientUpdaterGem
    {
        public Gem _UpdateGem;
        public Gem _TotalGem;
    }
}
