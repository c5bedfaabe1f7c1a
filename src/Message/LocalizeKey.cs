namespace Message
{
    /// <summary>
    /// The texts shown when a packet round trip fails, read from the system messages at the time
    /// they are asked for, so a later language change is followed.
    /// </summary>
    public static class LocalizeKey
    {
        public static string ConnectionFail
        {
            get { return SystemMessage.Get(SystemMessage.Key.Boomerang_NoConnect); }
        }

        public static string NoResponse
        {
            get { return SystemMessage.Get(SystemMessage.Key.Boomerang_NoResponse); }
        }

        public static string Fail
        {
            get { return SystemMessage.Get(SystemMessage.Key.Boomerang_Fail); }
        }
    }
}
