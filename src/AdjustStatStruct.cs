using Assets.Script.Engine;

/// <summary>
/// Flat stat values alongside percent modifiers for damage, critical and speed.
/// </summary>
public class AdjustStatStruct
{
    public int Offence;
    public int Defence;
    public int Hp;
    /// <summary>
    /// Accumulates with the raid monster's own offence.
    /// </summary>
    public int IncOffenceToRaidPercent;  // 레이드 몬스터의 공격력도 누적으로 영향을 준다.
    public int IncDamagePercent;           
    public int IncSkillDamagePercent; // 스킬 데미지 증감 
    public int CriticalPercent;       
    public int IncCriticalDamagePercent;
    public int AttackSpeed;              
    public int MoveSpeed;
}
