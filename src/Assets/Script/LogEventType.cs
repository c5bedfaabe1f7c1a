namespace Assets.Script
{
    /// <summary>
    /// 로그 쌓기할 이벤트 종류
    /// </summary>
    public enum LogEventType
	{
        /// <summary>
        /// Lowercase names are used as they stand, so renaming changes the logged event names.
        /// </summary>
        install,
        open,
        update,
        login,
        registration,
        tutorial_start,
        tutorial_complete,
        purchase,
        level10,
    }
}
