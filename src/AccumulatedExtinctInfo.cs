/*
 * Holds an accumulated count, a purchase's product type and a value; the constructor sets all
 * three together, and any code can change them afterwards.
 */
using ServerLibrary.Packets;
using Assets.Script.Common;

using Assets.Script.Common;

public class AccumulatedExtinctInfo
{
    public int AccumulatedNum;
    public ProductType PurchaseType;
    public int Vlaue;

    public AccumulatedExtinctInfo(int accumulatedNum, ProductType purchaseType, int value)
    {
        AccumulatedNum = accumulatedNum;
        PurchaseType = purchaseType;
        Vlaue = value;
    }
}
