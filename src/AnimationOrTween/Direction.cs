/*
 * Play direction as a sign: Reverse is -1, Forward is 1, and Toggle is 0 and the default.
 */
namespace AnimationOrTween
{
    public enum Direction
    {
        Reverse = -1,
        Toggle = 0,
        Forward = 1,
    }
}
