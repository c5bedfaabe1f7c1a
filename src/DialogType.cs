/// <summary>
/// 마을에 들어가며 열 창(DialogOpener)이 예약되어 있는지 볼 때 쓰는 값.
/// </summary>
public static class DialogType
{
    /// <summary>
    /// 예약된 창 없음.
    /// </summary>
    public const DialogOpener.DialogOpenerType Invalid = DialogOpener.DialogOpenerType.None;
}
