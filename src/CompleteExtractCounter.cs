/// <summary>
/// Wraps one public integer count, starting at zero, for callers.
/// </summary>
public class CompleteExtractCounter
{
    public int m_count = 0;
}
