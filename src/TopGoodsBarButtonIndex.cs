/// <summary>
/// 상단 재화 바의 버튼. 누르고 있으면 이 번호로 그 재화의 설명 툴팁을 띄운다.
/// </summary>
public enum TopGoodsBarButtonIndex
{
    Ticket,
    Gold,
    Gem,
    Honor,
    GuildPoint,
    GuildGold,
    AkkadKey,
}
