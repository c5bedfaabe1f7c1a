using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Texts needed before the tables are loaded (booting, patching, start screen, connection
/// messages). The booting scene hands its TextAsset to Load: a CSV with the columns Id (a Key name)
/// and Text, like the UI string table.
/// </summary>
public static class SystemMessage
{
    public enum Key
    {
        Notice,
        Confirm,
        Error,
        Retry,
        Quit,
        Progress,

        BootingDialog_Title,
        BootingDialog_QuitDialogMessage,
        BootingDialog_PermissionError,
        BootingDialog_UdwError,
        BootingDialog_UdwTimeOut,
        BootingDialog_UdwInvalidCode,
        BootingDialog_ManifestError,
        BootingDialog_ManifestNoResponse,
        BootingDialog_PatchCheckError,
        BootingDialog_PatchCheckErrorRetry,
        BootingDialog_PatchCheckNoResponse,
        BootingDialog_RequirePatch,

        BootingProgress_UdwWait,
        BootingProgress_UdwDone,
        BootingProgress_UdwError,
        BootingProgress_UdwTimeOut,
        BootingProgress_ManifestWait,
        BootingProgress_ManifestDone,
        BootingProgress_ManifestError,
        BootingProgress_ManifestNoResponse,
        BootingProgress_PatchCheckWait,
        BootingProgress_PatchCheckError,
        BootingProgress_PatchCheckNoResponse,
        BootingProgress_RequirePatch,
        BootingProgress_NoRequirePatch,
        BootingProgress_PatchDownload,
        BootingProgress_PatchExtract,
        BootingProgress_PatchDone,
        BootingProgress_PatchNoResponse,
        BootingProgress_PatchError,

        BootingDialog_DownloadQuery_RetryForCrc,
        BootingDialog_DownloadQuery_RetryForFileSizeMismatch,
        BootingDialog_DownloadQuery_RetryForNoResponse,
        BootingDialog_DownloadQuery_RetryForTimeOut,
        BootingDialog_DownloadQuery_ReRetryForUnhandled,
        BootingDialog_DownloadQuery_AllowCarrierData,

        UDWConnect_None,
        AllowSmsPush,
        NoticeId,
        TrunkServerButton,

        StartScene_Loading,
        StartScene_LoadComplete,
        TouchScreen,
        CreateKnigtage,
        Engine_Loading,

        Boomerang_Connecting,
        Boomerang_NoConnect,
        Boomerang_NoResponse,
        Boomerang_Fail,
    }

    const string IdColumn = "Id";
    const string TextColumn = "Text";

    static readonly Dictionary<Key, string> m_messages = new Dictionary<Key, string>();

    /// <summary>
    /// Replaces the loaded texts with the table's. Unknown or repeated ids are logged and skipped;
    /// with no table the texts loaded before are kept.
    /// </summary>
    public static void Load(TextAsset table)
    {
        if (table == null)
        {
            Debug.LogError("SystemMessage table is null.");
            return;
        }

        m_messages.Clear();

        CSVData csv = CSVLoader.Load(new MemoryStream(table.bytes), ',');
        for (var lineIndex = 0; lineIndex < csv.RowCount; lineIndex++)
        {
            var row = csv.GetRow(lineIndex);

            bool isExist;
            var key = row.SafeGetEnum<Key>(IdColumn, Key.Notice, out isExist);
            if (!isExist)
            {
                Debug.LogErrorFormat("SystemMessage {0} Is not exist. Line {1}", row.GetString(IdColumn), lineIndex + 1);
                continue;
            }

            if (m_messages.ContainsKey(key))
            {
                Debug.LogErrorFormat("SystemMessage {0} Is exist. Line {1}", row.GetString(IdColumn), lineIndex + 1);
                continue;
            }

            m_messages.Add(key, row.GetString(TextColumn));
        }
    }

    /// <summary>
    /// A key the table lacks gives its own name, so the screen still says what was meant.
    /// </summary>
    public static string Get(Key key)
    {
        string message;
        if (m_messages.TryGetValue(key, out message))
        {
            return message;
        }

        Debug.LogWarningFormat("SystemMessage {0} is not loaded.", key);
        return key.ToString();
    }
}
