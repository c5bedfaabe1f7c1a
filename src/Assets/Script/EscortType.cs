/*
 * Six escort placement kinds, with Front, value 0, as the default.
 */
namespace Assets.Script
{
    public enum EscortType { Front, Back, Left, Right, Around, RandomPosition };
}
