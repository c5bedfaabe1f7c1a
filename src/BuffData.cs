/*
 * Serializable definition of one buff type. It holds its name ids, category, renew and attribute
 * settings, ignore time, and one BuffLevelData per level. The category is read through IsDebuff
 * and IsSolo, and levels are fetched one-based through GetLevelData.
 */
using System;
using UnityEngine;
using Assets.Script.Engine;

[Serializable]
public class BuffData : PropertyAttribute
{
    public int NameTableID = -1;

    [HideInInspector]
    public string DisplayName;

    public string Name;
    public int m_typeID;
    public BuffCategory Category;
    public BuffRenewType Renew;
    public BuffProbabilityCombination ProbabilityCombination;
    public BuffAttribute Attribute;

    public string IconURL;

    public float IgnoreTime;
    public bool RemainDie;
    public bool DoNotStealFromHpAutoMata;

    public BuffLevelData[] Levels;

    /// <summary>
    /// Solo and debuff are independent flags packed into four categories. For example, Debuff_Solo
    /// is both a debuff and solo.
    /// </summary>
    public bool IsDebuff { get { return Category == BuffCategory.Debuff_Solo || Category == BuffCategory.Debuff_Multi; } }

    public bool IsSolo { get { return Category == BuffCategory.Buff_Solo || Category == BuffCategory.Debuff_Solo; } }

    public int LevelCount { get { return Levels.Length; } }

    /// <summary>
    /// Levels are one-based and clamped. With three levels, level 0 gives Levels[0] and level 5
    /// gives Levels[2].
    /// </summary>
    public BuffLevelData GetLevelData(int level)
    {
        level = Mathf.Clamp(level, 1, Levels.Length);
        return Levels[level - 1];
    }

    /// <summary>
    /// Builds a new key from m_typeID on each read. BuffTable and BuffManager use it as their
    /// dictionary key.
    /// </summary>
    public BuffTypeID TypeID { get { return new BuffTypeID(m_typeID); } }
}
