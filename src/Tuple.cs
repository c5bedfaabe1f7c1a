/// <summary>
/// A pair of values kept together, both of which can be changed in place (a count kept beside the
/// creature it belongs to is raised through Value2).
/// </summary>
public class Tuple<T1, T2>
{
    public T1 Value1;
    public T2 Value2;

    public Tuple(T1 value1, T2 value2)
    {
        Value1 = value1;
        Value2 = value2;
    }
}
