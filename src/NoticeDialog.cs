/// <summary>
/// 알림 창(CreateNoticeDialog)에 넘기는 번호들. NormalDialog는 번호를 가지고만 있다;
/// 보통 알림은 0, 버튼 없는 알림은 -1로 여는 다른 호출들과 같은 값이다.
/// </summary>
public static class NoticeDialog
{
    public static class DialogType
    {
        public const int YesNo = 1;
    }

    public static class BUTTONTYPE
    {
        public const int NONE = -1;
        public const int CONFIRM = 0;
    }
}
