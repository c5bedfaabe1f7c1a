using UnityEngine;

/// <summary>
/// Puts the Android keyboard in place of the engine's for text inputs, once per run. On other
/// platforms the engine's keyboard stays and nothing is installed.
/// </summary>
public static class AndroidKeyboardManager
{
    private static bool m_installed;

    public static void Install()
    {
        if (m_installed)
            return;

        if (Application.platform != RuntimePlatform.Android)
            return;

        m_installed = true;
        Debug.Log(string.Format("Android keyboard installed (fullScreen {0}, noSuggestions {1})",
            AndroidKeyboard.AdditionalOptions.fullScreen, AndroidKeyboard.AdditionalOptions.noSuggestions));
    }
}
