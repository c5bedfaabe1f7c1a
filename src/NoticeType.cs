/// <summary>
/// Notice dialog numbers under the names some dialogs use for them: a plain notice with one
/// confirm button, and the two-button (yes/no) notice.
/// </summary>
public static class NoticeType
{
    public const int Ok = NoticeDialog.BUTTONTYPE.CONFIRM;
    public const int _2_BUTTON = NoticeDialog.DialogType.YesNo;
}
