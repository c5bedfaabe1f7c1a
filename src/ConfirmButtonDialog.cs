/// <summary>
/// 확인 버튼 창의 번호 (CreateNoticeDialog에 넘긴다; 확인 버튼 하나는 0).
/// </summary>
public static class ConfirmButtonDialog
{
    public static class ButtonType
    {
        public const int OnlyConfirm = 0;
    }
}
