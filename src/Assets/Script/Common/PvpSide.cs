/*
 * Two PvP sides, SideA at zero and SideB, with None last.
 */
using Assets.Script.Engine;


namespace Assets.Script.Common
{
    public enum PvpSide
    {
        SideA,
        SideB,
        None,
    }
}
