/*
 * Six ways to pick a location index, from Random (0) to SequenceRange (5).
 */
namespace Assets.Script
{
    public enum LocationIndexType
    {
        Random, RandomOnce, RandomRange, Sequence, Index, SequenceRange
    }
}
