/*
 * Collects buff applications into batches and applies each batch at once. A caller opens a batch
 * with CombinateStart, queues buffs through ApplyTo, ApplyFrom, ApplyFromOnly or Apply, and closes
 * it with CombinateEnd, which applies every queued entry and pops the level. Batches can nest. The
 * depth counter and the eight lists are static, so every caller shares them. Start and End calls
 * must pair up. At the initial depth of -1, queuing or ending before any CombinateStart indexes
 * the array with -1 and throws. Entries for the same buff can merge through
 * CombinatedBuff.TryCombinate instead of piling up.
 */
using System.Collections.Generic;
using Assets.Script.Engine;
using UnityEngine;

public static class BuffApplyer
{
    /// <summary>
    /// Holds one reusable list per nesting depth, for depths 0 through 7. At depth 8 or deeper,
    /// queued buffs are logged and dropped.
    /// </summary>
    private static readonly List<CombinatedBuff>[] m_combinatedBuffsStack =
    {
        new List<CombinatedBuff>(),
        new List<CombinatedBuff>(),
        new List<CombinatedBuff>(),
        new List<CombinatedBuff>(),
        new List<CombinatedBuff>(),
        new List<CombinatedBuff>(),
        new List<CombinatedBuff>(),
        new List<CombinatedBuff>()
    };

    /// <summary>
    /// Holds the current nesting depth; -1 means no batch is open. CombinateStart raises it and
    /// CombinateEnd lowers it.
    /// </summary>
    private static int m_currentStack = -1;

    /// <summary>
    /// Queues a buff aimed at the target creature only. It requires a non-null to and target To,
    /// and passes range 0 because no area is involved.
    /// </summary>
    public static void ApplyTo(BuffTypeID buffTableID, int levelPerTT, int probabilityPerTT, BuffTarget target, BuffTargetMask targetMask, CreatureScript from, CreatureScript to, int seedDamage, bool isLaunched_ForEachClient)
    {
        if (to == null)
            return;

        if (target != BuffTarget.To)
            return;

        AddToCombinatedBuffs(buffTableID, levelPerTT, probabilityPerTT, target, targetMask, 0.0f, from, to, seedDamage, isLaunched_ForEachClient);
    }

    /// <summary>
    /// Queues a buff centred on the source creature for any target except To. It passes a null to,
    /// so the range and mask decide who is hit when the entry is applied.
    /// </summary>
    public static void ApplyFrom(BuffTypeID buffTableID, int levelPerTT, int probabilityPerTT, BuffTarget target, BuffTargetMask targetMask, float range, CreatureScript from, int seedDamage, bool isLaunched_ForEachClient)
    {
        if (from == null)
            return;

        if (target == BuffTarget.To)
            return;

        AddToCombinatedBuffs(buffTableID, levelPerTT, probabilityPerTT, target, targetMask, range, from, null, seedDamage, isLaunched_ForEachClient);
    }

    /// <summary>
    /// Narrower than ApplyFrom: it only queues when target is exactly From.
    /// </summary>
    public static void ApplyFromOnly(BuffTypeID buffTableID, int levelPerTT, int probabilityPerTT, BuffTarget target, BuffTargetMask targetMask, float range, CreatureScript from, int seedDamage, bool isLaunched_ForEachClient)
    {
        if (from == null)
            return;

        if (target != BuffTarget.From)
            return;

        AddToCombinatedBuffs(buffTableID, levelPerTT, probabilityPerTT, target, targetMask, range, from, null, seedDamage, isLaunched_ForEachClient);
    }

    /// <summary>
    /// Routes the call to whichever half fits. ApplyTo accepts only To and ApplyFrom rejects To, so
    /// a given target value queues at most one entry.
    /// </summary>
    public static void Apply(BuffTypeID buffTableID, int levelPerTT, int probabilityPerTT, BuffTarget target, BuffTargetMask targetMask, float range, CreatureScript from, CreatureScript to, int seedDamage, bool isLaunched_ForEachClient)
    {
        ApplyTo(buffTableID, levelPerTT, probabilityPerTT, target, targetMask, from, to, seedDamage, isLaunched_ForEachClient);
        ApplyFrom(buffTableID, levelPerTT, probabilityPerTT, target, targetMask, range, from, seedDamage, isLaunched_ForEachClient);
    }

    /// <summary>
    /// Removes the buff from the source right away, outside any batch, and only when target is
    /// From.
    /// </summary>
    public static void ForceStealFrom(BuffTypeID buffTableID, BuffTarget target, CreatureScript from)
    {
        if (from == null)
            return;

        if (target != BuffTarget.From)
            return;

        from.BuffManager.RemoveBuff(buffTableID);
    }

    public static void CombinateStart()
    {
        ++m_currentStack;
    }

    /// <summary>
    /// Merges into the first queued entry whose TryCombinate accepts the new values; if none does,
    /// it appends a new entry. So two applications of one buff in a batch can become one Apply
    /// call.
    /// </summary>
    private static void AddToCombinatedBuffs(BuffTypeID buffTableID, int levelPerTT, int probabilityPerTT, BuffTarget target, BuffTargetMask targetMask, float range, CreatureScript from, CreatureScript to, int seedDamage, bool isLaunched_ForEachClient)
    {
        if (buffTableID == BuffTypeID.Invalid)
            return;

        // Past the last list, the entry is dropped with a log. CombinateStart still counted the
        // level, so a later CombinateEnd stays balanced.
        if (m_currentStack >= m_combinatedBuffsStack.Length)
        {
            Debug.LogErrorFormat("combinatedBuffsStack overflow. current index {0}", m_currentStack);
            return;
        }

        var combinatedBuffs = m_combinatedBuffsStack[m_currentStack];

        for (int i = 0; i < combinatedBuffs.Count; ++i)
        {
            var combinatedBuff = combinatedBuffs[i];

            if (combinatedBuff.TryCombinate(buffTableID, levelPerTT, probabilityPerTT, target, range, from, to, seedDamage, isLaunched_ForEachClient))
                return;
        }

        combinatedBuffs.Add(new CombinatedBuff(buffTableID, levelPerTT, probabilityPerTT, target, targetMask, range, from, to, seedDamage, isLaunched_ForEachClient));
    }

    public static void CombinateEnd()
    {
        // Levels past the last list queued nothing, so only the pop is needed.
        if (m_currentStack >= m_combinatedBuffsStack.Length)
        {
            m_currentStack--;
            return;
        }

        // Applies the entries in the order they were first queued.
        var combinatedBuffs = m_combinatedBuffsStack[m_currentStack];

        // 버프 적용
        for (int i = 0; i < combinatedBuffs.Count; ++i)
        {
            var combinatedBuff = combinatedBuffs[i];

            combinatedBuff.Apply();
        }

        // The list is cleared so the next batch at this same depth starts empty.
        combinatedBuffs.Clear();

        // stack down
        m_currentStack--;
    }
}
