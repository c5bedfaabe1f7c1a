//
// 현재 전체 전투중에 몬스터의 총 공격 횟수 중 크리 발생 횟수
//
public class HitAndCriticalCount
{
    /// <summary>
    /// Float counts, so the critical ratio divides without integer truncation.
    /// </summary>
    public float HitCount;     // 몬스터의 총 공격 횟수
    public float CriticalCount;// 몬스터의 크리 발생 횟수
}
