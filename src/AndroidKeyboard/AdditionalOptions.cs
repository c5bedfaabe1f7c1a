namespace AndroidKeyboard
{
    /// <summary>
    /// Options the Android keyboard opens with besides the input type: full-screen (extracted)
    /// editing and word suggestions.
    /// </summary>
    public static class AdditionalOptions
    {
        public static bool fullScreen = false;
        public static bool noSuggestions = false;
    }
}
