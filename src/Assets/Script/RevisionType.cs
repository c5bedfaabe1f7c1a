/*
 * Three revision kinds, with All, value 0, as the default.
 */
namespace Assets.Script
{
    public enum RevisionType
    {
        All, Increase, Reduce
    }
}
