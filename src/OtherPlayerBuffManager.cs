/*
 * Buff manager for other players: nothing ticks or counts locally, and ApplyBuff only stores a
 * buff in the buff or debuff list by its table category, returning true when one is stored.
 */
using Assets.Script.Common;
using Assets.Script.Engine;
using Assets.Script.Logic.Buff;

public class OtherPlayerBuffManager : BuffManager
{
    public OtherPlayerBuffManager(ICreatureScript creature)
        : base(creature, new EmptyBuffEventObserver())
    {
    }

    public override void Update(float deltaTime)
    {
    }

    public override bool ApplyBuff(BuffTypeID typeID, int level, int currentGeneration, ICreatureScript origin, int seedDamage)
    {
        // Invalid IDs are refused before any table lookup.
        if (typeID == BuffTypeID.Invalid)
        {
            return false;
        }

        // 실제 버프 적용은 server로 부터 받은 스테이터스 정보가 수신되면 적용된다.
        var buffData = Engine.Instance.DataManager.m_buffTable.GetBuffData(typeID);
        // Solo categories go to ForceAddSoloBuff and Multi ones to ForceAddMultiBuff on the
        // matching list; any other category stores nothing and returns false.
        switch (buffData.Category)
        {
            case BuffCategory.Buff_Solo:
                m_buffs.ForceAddSoloBuff(buffData, level, origin, currentGeneration, seedDamage);
                return true;
            case BuffCategory.Buff_Multi:
                m_buffs.ForceAddMultiBuff(buffData, level, origin, currentGeneration, seedDamage);
                return true;
            case BuffCategory.Debuff_Solo:
                m_debuffs.ForceAddSoloBuff(buffData, level, origin, currentGeneration, seedDamage);
                return true;
            case BuffCategory.Debuff_Multi:
                m_debuffs.ForceAddMultiBuff(buffData, level, origin, currentGeneration, seedDamage);
                return true;
            default:
                return false;
        }
    }

    public override void CountingDefeat()
    {
    }

    public override void CountingAttack()
    {
    }
}
