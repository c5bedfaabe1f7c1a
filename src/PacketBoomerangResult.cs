/// <summary>
/// How a request sent through a packet boomerang ended.
/// </summary>
public enum PacketBoomerangResult
{
    /// <summary>
    /// NotEnd is 0, so a default result means no outcome yet.
    /// </summary>
    NotEnd = 0,
    Success = 1,
    ConnectionFail = 2,
    NoResponse = 3,
    Fail = 4,
};
