/*
 * Buff manager for creatures that take no buffs. Every apply returns false, every query reports no
 * buff, no poisoning and zero remaining time, and every other operation does nothing.
 */
using Assets.Script.Engine.Option;
namespace Assets.Script.Engine {
  public class NoBuffManager : IBuffManager {
    public NoBuffManager() { }
    public void Update(float deltaTime) { }
    public bool ApplyBuff(BuffTypeID typeID, int level, int probabilityPerTT, int currentGeneration, CreatureScript origin, int seedDamage, bool isLaunched_ForEachClient) { return false; }
    public bool ForceApplyBuff(BuffTypeID typeID, int level, int currentGeneration, CreatureScript origin, int seedDamage) { return false; }
    public bool IsPoisoning { get { return false; } }
    public void CountingDefeat() { }
    public void CountingAttack() { }
    public void RemoveBuff(BuffTypeID typeID) { }
    public void Clear(bool checkRemainDie = false) { }
    public void Destroy() { }
    public bool HasBuff(BuffTypeID typeID) { return false; }
    public float GetBuffTime(BuffTypeID typeID) { return 0; }
    /// <summary>
    /// Returns a fresh Handle so callers get a non-null value they can pass back to the no-op
    /// unlock.
    /// </summary>
    public Handle LockDebuffImmunity() { return new Handle(); }
    public void UnLockDebuffImmunity(Handle handle) { }
    public void RemoveAllDebuff() { }
    public void TagIn() { }
    public void TagOut() { }
    public void RemoveWithAttackEnd(OptionGroup optionGroup) { }
  }
}
