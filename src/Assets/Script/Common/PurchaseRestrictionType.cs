/*
 * Purchase restriction scope: none, per user, or per creature.
 */
namespace Assets.Script.Common
{
    public enum PurchaseRestrictionType
    {
        None,
        User,
        Creature
    }
}
