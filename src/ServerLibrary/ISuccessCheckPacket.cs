namespace ServerLibrary
{
    /// <summary>
    /// A confirm that tells whether its request succeeded; MessageIndex is the ErrorTable key shown
    /// when it did not.
    /// </summary>
    public interface ISuccessCheckPacket
    {
        bool IsSuccess { get; }
        int MessageIndex { get; }
    }
}
