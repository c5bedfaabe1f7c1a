using ServerLibrary.Packets;

/// <summary>
/// 씬을 바꿀 때 다음 씬이 읽을 UI 데이터를 잠시 맡아 두는 곳.
/// </summary>
public static class UIDataCacheForSceneChange
{
    /// <summary>
    /// 찾아가는 캠프의 캐릭터들. 캠프 씬이 읽고 비운다; null이면 내 캠프다.
    /// </summary>
    public static CreatureInfo[] CampFireCreatureInfos;
}
