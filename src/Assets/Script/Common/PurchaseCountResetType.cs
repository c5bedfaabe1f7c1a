/*
 * Purchase count reset modes: None, after some days, or a day of the month.
 */
namespace Assets.Script.Common
{
    public enum PurchaseCountResetType
    {
        None,
        AfterSomeDays,
        SpecificDayOfMonth
    }
}
