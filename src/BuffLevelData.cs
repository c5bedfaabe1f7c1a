/*
 * Serializable per-level settings for a buff. They cover start and end effects with their offsets
 * and bones, audio ids, cover material, lifetime, attack and defeat count limits, and four groups
 * of actions. Each action class implements IBuffAction by exposing its own enum as an int BuffType
 * plus a fixed BuffActionType, so the actions can be handled through one interface.
 */
using System;
using Assets.Script.Engine.Option;
using Assets.Script.Engine;
using UnityEngine;

[Serializable]
public class BuffLevelData
{
    [HideInInspector]
    public string Name;

    public string OverrideIconURL;

    public GameObject Effect;
    [AssetBundlePathAttribute(typeof(GameObject))]
    public string EffectPath;
    /// <summary>
    /// Start and terminate effects each carry their own offset, bone and detach flag, so the two
    /// can attach differently.
    /// </summary>
    public Vector3 EffectOffset = Vector3.zero;
    public string EffectAttachBoneName = string.Empty;
    public bool EffectDettach;

    public GameObject TerminateEffect;
    [AssetBundlePathAttribute(typeof(GameObject))]
    public string TerminateEffectPath;
    public Vector3 TerminateEffectOffset = Vector3.zero;
    public string TerminateEffectAttachBoneName = string.Empty;
    public bool TerminateEffectDettach;

    public GameObject IconEffect;

    public string AudioID;
    public string TermimateAudioID;

    public Material CoverMaterial;
    public int CoverMaterialPriority;

    public float LifeTime;
    /// <summary>
    /// The two limit counts pair with BuffManager.CountingDefeat and CountingAttack, which forward
    /// each defeat or attack to the live buffs.
    /// </summary>
    public int LimitCountForDefeat;
    public int LimitCountForAttack;
    public bool ReleaseOriginIsDead;

    /// <summary>
    /// Holds -1 when there is no override. BuffManager.ShowCreatureMark then falls back to
    /// BuffData.NameTableID.
    /// </summary>
    public int OverrideNameTableID = -1;

    public BuffAreaAction[] AreaActions;
    public BuffMaintainAction[] MaintainActions;
    public BuffToggleAction[] ToggleActions;
    public BuffTimingAction[] TimingActions;
    /// <summary>
    /// Start actions reuse the BuffTimingAction type, so they carry the same Value and Interval
    /// fields as the timing actions.
    /// </summary>
    public BuffTimingAction[] StartActions;
}

[Serializable]
public class BuffAreaAction : IBuffAction
{
    /// <summary>
    /// Defaults to 1 so a newly added area action has a non-zero radius.
    /// </summary>
    public float Radius = 1.0f;

    public BuffAreaActionType Type;

    public float Delay;

    public float Value;

    public int SpreadProbability;
    public int SpreadLimitGeneration;
    public float SpreadInterval;

    public GameObject Effect;
    [AssetBundlePathAttribute(typeof(GameObject))]
    public string EffectPath;

    /// <summary>
    /// Casts the enum to int so that every action kind exposes its sub-type through the same
    /// IBuffAction member.
    /// </summary>
    public int BuffType { get { return (int)Type; } }

    public BuffActionType BuffActionType { get { return BuffActionType.AreaAction; } }
}

[Serializable]
public class BuffTimingAction : IBuffAction
{
    public BuffTimingActionType Type;

    public float Value;
    /// <summary>
    /// Defaults to 1, so a new timing action never starts with a zero interval.
    /// </summary>
    public float Interval = 1.0f;

    public int BuffType { get { return (int)Type; } }

    public BuffActionType BuffActionType { get { return BuffActionType.TimingAction; } }
}

[Serializable]
public class BuffMaintainAction : IBuffAction
{
    public OptionType Type;

    public double Value;

    /// <summary>
    /// Marks this stat change as harmful, apart from the buff's own category.
    /// </summary>
    public bool IsBad;

    public int BuffType { get { return (int)Type; } }

    public BuffActionType BuffActionType { get { return BuffActionType.MaintainAction; } }
}

[Serializable]
public class BuffToggleAction : IBuffAction
{
    public BuffToggleActionType Type;

    public int BuffType { get { return (int)Type; } }

    public BuffActionType BuffActionType { get { return BuffActionType.ToggleAction; } }
}
