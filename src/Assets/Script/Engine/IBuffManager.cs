/*
 * Declares a buff manager that is ticked with a time delta, applies buffs by type and level either
 * against a probability or by force, queries and removes them, and locks debuff immunity through a
 * handle that is passed back to unlock it.
 */
using UnityEngine;


using Assets.Script.Common;

namespace Assets.Script.Engine
{
    public interface IBuffManager
    {
        void Update(float deltaTime);
        bool ApplyBuff(BuffTypeID typeID, int level, int probabilityPerTT, int currentGeneration, CreatureScript origin, int seedDamage, bool isLaunched_ForEachClient);
        bool ForceApplyBuff(BuffTypeID typeID, int level, int currentGeneration, CreatureScript origin, int seedDamage);
        bool IsPoisoning { get; }
        void CountingDefeat();
        void CountingAttack();

        void RemoveBuff(BuffTypeID typeID);
        void Clear(bool checkRemainDie = false);
        void Destroy();

        bool HasBuff(BuffTypeID typeID);
        float GetBuffTime(BuffTypeID typeID);

        Handle LockDebuffImmunity();
        void UnLockDebuffImmunity(Handle handle);
        void RemoveAllDebuff();

        void TagIn();
        void TagOut();
    }
}
