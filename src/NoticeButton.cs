/// <summary>
/// 알림 창 버튼의 번호 (CreateNoticeDialog에 넘긴다; 보통 확인 버튼은 0).
/// </summary>
public static class NoticeButton
{
    public const int Normal = 0;
}
