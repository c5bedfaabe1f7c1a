/// <summary>
/// 화면과 AI가 함께 쓰는 상수.
/// </summary>
public static class UIConstants
{
    /// <summary>
    /// AI가 공격 범위 안의 적 수를 셀 때 적 하나의 무게 (보통 적은 1). 플레이어, 보스, 준보스는
    /// 보통 적 여럿만큼 센다.
    /// </summary>
    public const int AI_ENEMY_COUNT_CORRECTION_RATE_PER_PLAYER = 2;
    public const int AI_ENEMY_COUNT_CORRECTION_RATE_PER_BOSS = 5;
    public const int AI_ENEMY_COUNT_CORRECTION_RATE_PER_SEMI_BOSS = 3;
}
