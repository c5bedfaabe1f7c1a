/*
 * A value holding one hit's damage, whether it was critical, and an adjust percent, all set by its
 * one constructor.
 */
using Assets.Script.Engine;

public struct ShowDamageAndCritical
{
    public ShowDamageAndCritical(int damage, bool critical, float adjustPercent)
    {
        this.Damage = damage;
        this.Critical = critical;
        this.AdjustPercent = adjustPercent;
    }

    public int Damage;		// 플레이어가 맞은 데미지
    public bool Critical;	// 크리틱 여부
    public float AdjustPercent; // 보정계수
}
