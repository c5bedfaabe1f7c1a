/*
 * Merges repeated applications of the same buff from one source into a single application. The
 * constructor records the first request and looks up its BuffData. TryCombinate folds in a later
 * request when buff ID, target kind, range, seed damage, source, launch flag and, for
 * BuffTarget.To, the receiver all match; it sums the level and combines the probability as the
 * buff's ProbabilityCombination says. Apply then makes one ApplyBuff call on the target, or on
 * each creature found in range.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Assets.Script.Common;
using Assets.Script.Engine;

class CombinatedBuff {
  public readonly BuffTypeID BuffTableID;
  int m_levelPerTT;
  int m_probabilityPerTT;
  int m_seedDamage;
  int m_combinateCount;

  public readonly BuffTarget Target;
  public readonly BuffTargetMask TargetMask;
  public readonly float Range;
  public readonly CreatureScript From, To;
  readonly bool m_isLaunched_ForEachClient;

  readonly BuffData m_data;
  public CombinatedBuff(
    BuffTypeID buffTableID
    , int levelPerTT
    , int probabilityPerTT
    , BuffTarget target
    , BuffTargetMask targetMask
    , float range
    , CreatureScript from
    , CreatureScript to
    , int seedDamage
    , bool isLaunched_ForEachClient) {
    BuffTableID = buffTableID;
    m_levelPerTT = levelPerTT;
    m_probabilityPerTT = probabilityPerTT;
    m_seedDamage = seedDamage;
    Target = target;
    TargetMask = targetMask;
    Range = range;
    From = from;
    To = to;
    m_isLaunched_ForEachClient = isLaunched_ForEachClient;
    m_data = Engine.Instance.DataManager.m_buffTable.GetBuffData(BuffTableID);
    // The count starts at one for this first request; Avg divides by it in Apply.
    m_combinateCount ++;
  }
  public bool TryCombinate(
    BuffTypeID buffTableID
    , int levelPerTT
    , int probabilityPerTT
    , BuffTarget target
    , float range
    , CreatureScript from
    , CreatureScript to
    , int seedDamage
    , bool isLaunched_ForEachClient) {
    // Every rejection, including the OnlySame probability check, happens before any field changes,
    // so a false return leaves this buff as it was.
    if(m_data == null) return false;
    if(BuffTableID != buffTableID) return false;
    if(Target != target) return false;
    if(m_seedDamage != seedDamage) return false;
    if(!ReferenceEquals(From, from)) return false;
    if(Range != range) return false;
    if(m_isLaunched_ForEachClient != isLaunched_ForEachClient) return false;
    // The receiver matters only for To; area targets are found at Apply time around From.
    if(Target == BuffTarget.To) {
      if(!ReferenceEquals(To, to)) return false;
    }
    switch(m_data.ProbabilityCombination) {
    case BuffProbabilityCombination.OnlySame:
      if(m_probabilityPerTT != probabilityPerTT) return false;
      break;
    case BuffProbabilityCombination.Sum:
    case BuffProbabilityCombination.Avg:
      // Avg also sums here and divides by the request count in Apply: 3000 and 5000 become 8000,
      // then 4000.
      m_probabilityPerTT += probabilityPerTT;
      break;
    case BuffProbabilityCombination.Min:
      m_probabilityPerTT = Mathf.Min(m_probabilityPerTT, probabilityPerTT);
      break;
    case BuffProbabilityCombination.Max:
      m_probabilityPerTT = Mathf.Max(m_probabilityPerTT, probabilityPerTT);
      break;
    }
    m_combinateCount ++;
    m_levelPerTT += levelPerTT;
    return true;
  }
  int ProbabilityPerTT { get {return m_probabilityPerTT;} }
  /// <summary>
  /// Levels are summed in units of 10000 per level with integer division: three requests of 4000
  /// give 12000, which is level 1; two give 8000, which is level 0, and Apply then does nothing.
  /// </summary>
  int Level { get { return m_levelPerTT / 10000; } }
  public void Apply() {
    if(m_data == null) return;
    if(Level < 1) return;
    if(m_data.ProbabilityCombination == BuffProbabilityCombination.Avg) {
      m_probabilityPerTT /= m_combinateCount;
    }
    switch(Target) {
    case BuffTarget.To:
      To.BuffManager.ApplyBuff(BuffTableID, Level, ProbabilityPerTT, 0, From, m_seedDamage, m_isLaunched_ForEachClient);
      break;
    case BuffTarget.From:
      From.BuffManager.ApplyBuff(BuffTableID, Level, ProbabilityPerTT, 0, From, m_seedDamage, m_isLaunched_ForEachClient);
      break;
    case BuffTarget.ThisSideFrom:
      List<CreatureScript> allies = TargetFinder.BuffTargetMysidesInRange(From, Range, TargetMask, m_data.IsDebuff);
      // One roll decides for the whole group; each ally found then gets the fixed value 10000
      // instead of the combined probability.
      if(!Util.RandomSuccessMan(ProbabilityPerTT)) break;
      for(int i=0; i<allies.Count; i++) {
        allies[i].BuffManager.ApplyBuff(BuffTableID, Level, 10000, 0, From, m_seedDamage, m_isLaunched_ForEachClient);
      }
      break;
    case BuffTarget.OtherSideFrom:
      List<ITarget> enemies = TargetFinder.BuffTargetEnemiesInRange(From, Range, TargetMask, m_data.IsDebuff);
      if(!Util.RandomSuccessMan(ProbabilityPerTT)) break;
      for(int i=0; i<enemies.Count; i++) {
        // Only creatures among the found targets receive the buff; other ITarget kinds are
        // skipped.
        CreatureScript c = enemies[i] as CreatureScript;
        if(c != null) {
          c.BuffManager.ApplyBuff(BuffTableID, Level, 10000, 0, From, m_seedDamage, m_isLaunched_ForEachClient);
        }
      }
      break;
    }
  }
}
