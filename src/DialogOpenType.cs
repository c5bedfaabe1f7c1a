/// <summary>
/// 알림 창(NormalDialog)을 여는 번호. NormalDialog는 번호를 가지고만 있으며 버튼은 프리팹이 정한다.
/// </summary>
public enum DialogOpenType
{
    OkButton = 0,
}
