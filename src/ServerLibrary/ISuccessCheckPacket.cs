namespace ServerLibrary
{
    /// <summary>
    /// A confirm packet that tells whether its request succeeded; MessageIndex is the ErrorTable key shown
    /// when it did not.
    /// </summary>
    public interface ISuccessCheckPacket : IPacket
    {
        bool IsSuccess { get; }
        int MessageIndex { get; }
    }
}
