/// <summary>
/// 월드맵에 표시해야돌 정보를 알려주는 타입
/// </summary>
public enum WorldMapDisplayType
{
    NormalStage1,
    EliteStage1,
    NormalStage2,

    /// <summary>
    /// COUNT equals the number of display kinds before it (3), so new kinds must go above it; None
    /// comes after and is outside that count.
    /// </summary>
    COUNT,

    /// <summary>
    /// 아무것도 없는 경우
    /// </summary>
    None,
    Map,
    NormalStage = NormalStage1,
}
