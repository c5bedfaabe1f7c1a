/// <summary>
/// 창을 여는 번호들을 창 종류별로 묶은 것 (NoticeDialog처럼 CreateNoticeDialog에 넘긴다).
/// </summary>
public static class Dialog
{
    public static class NoticeDialog
    {
        public static class ClickEvent
        {
            public const int None = 0;
        }
    }
}
