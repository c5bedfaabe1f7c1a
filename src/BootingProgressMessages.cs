/// <summary>
/// Progress-bar texts of the booting scene that depend on what happened.
/// </summary>
public static class BootingProgressMessages
{
    /// <summary>
    /// The patch error text, followed by the error and the bundle it happened on.
    /// </summary>
    public static string GetPatchError(DownloadErrorType errorCode, string currentName)
    {
        return string.Format("{0} ({1}, {2})", SystemMessage.Get(SystemMessage.Key.BootingProgress_PatchError), errorCode, currentName);
    }
}
