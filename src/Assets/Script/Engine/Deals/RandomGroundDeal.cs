/*
 * One marker of a timed ground barrage. Each instance takes a seeded spot from the attacker's
 * ground pattern, shows a pre-effect when its turn in the sequence comes, then becomes active and
 * freezes creatures that step on it. Every instance ends at the same moment, computed from the
 * total deal count, so frozen creatures are held until the whole barrage finishes. At that moment
 * Update tears down the effects, spawns a destroy effect if anything was caught, and removes the
 * object. OnDestroy then releases and knocks down the caught creatures that this client controls.
 */
using Assets.Script.Engine.Effect;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using S = ServerLibrary.Packets;
using UnityEngine;

namespace Assets.Script.Engine.Deals {

  public class RandomGroundDeal : IDeal {

    DealDefineScript m_script;

    float m_elapsedTime;

    float m_allExplosionTime;

    bool m_activated;

    IEffectHandle m_effectHandle;

    IEffectHandle m_preEffectHandle;

    List<IEffectHandle> m_hitEffectHandles = new List<IEffectHandle>();
    readonly List<CreatureScript> m_targets = new List<CreatureScript>();
    readonly GameObject m_hitEffect;
    readonly GameObject m_destroyHitEffect;
    bool m_catchTarget;

    public RandomGroundDeal(DealDefineScript script, float interval, GameObject preEffect, GameObject effect, float explosionDelay, float lastDealExplosionTime, int randomSeed, GameObject hitEffect, GameObject destroyHitEffect) {
      m_script = script;
      m_hitEffect = hitEffect;
      m_destroyHitEffect = destroyHitEffect;

      // The pattern script and its ground tables are read without null checks, so the attacker
      // must have them.
      PatternBulletScript pbs = m_script.Attacker.PatternBulletScript;
      int currentBulletIndex = pbs.CurrentBulletIndex;
      Vector3[] originalOffsets = pbs.m_randomGroundBulletOffests;
      RandomBulletPattern[] randomPatterns = pbs.m_randomGroundPatterns;

      int indexOfPattern = GetRandom(randomSeed, randomPatterns);
      int[] bullets = randomPatterns[indexOfPattern].m_pattern;
      // The seed picks a pattern by remainder, and the entry at the current bullet index picks the
      // ground offset, applied relative to the deal's own transform.
      m_script.transform.position = m_script.transform.TransformPoint(originalOffsets[bullets[currentBulletIndex]]);

      int dealCount = pbs.RandomGroundDealCount;
      // Each instance waits its index times interval before its pre-effect: index 2 with a 0.5 s
      // interval shows it at 1.0 s, and activation follows explosionDelay later.
      float allFireTimeInterval = pbs.CurrentBulletIndex * interval;

      // This does not depend on the index, so every instance ends together: 4 deals, a 0.5 s
      // interval and a last explosion time of 2 s give 3.5 s.
      m_allExplosionTime = (dealCount - 1) * interval + lastDealExplosionTime;
      m_script.CollisionEnabled = false;
      m_script.StartCoroutine(ActivePreEffect(allFireTimeInterval, preEffect));
      // 爆発時間を加算する.
      allFireTimeInterval += explosionDelay;
      m_script.StartCoroutine(ActiveCoroutine(allFireTimeInterval, effect));

      // Advancing the shared index gives the next instance the next pattern entry and a later
      // slot.
      pbs.CurrentBulletIndex++;
    }

    int GetRandom(int seed, RandomBulletPattern[] patterns) {
      if (seed == -1) {
        Debug.LogWarning("Seed is -1");
        return 0;
      }

      if (patterns == null) {
        return -1;
      }

      return seed % patterns.Count();
    }

    IEnumerator ActivePreEffect(float delay, GameObject effect) {
      yield return new WaitForSeconds(delay);
      CreateEffect(effect, true);
    }

    IEnumerator ActiveCoroutine(float delay, GameObject effect) {
      yield return new WaitForSeconds(delay);
      m_script.CollisionEnabled = true;
      m_activated = true;
      CreateEffect(effect, false);
    }

    void CreateEffect(GameObject effect, bool isPre) {
      if (effect == null) {
        return;
      }
      EffectAttachInfo effectAttachInfo = new EffectAttachInfo(effect);
      effectAttachInfo.SetWorldCoordTransform(m_script.transform.position, m_script.transform.rotation);
      effectAttachInfo.ParentTransform = m_script.transform;
      effectAttachInfo.Important = true;
      if (isPre) {
        m_preEffectHandle = m_script.Attacker.AttachEffect(effectAttachInfo);
      }
      else {
        m_effectHandle = m_script.Attacker.AttachEffect(effectAttachInfo);
      }
    }

    void CreateHitEffect(CreatureScript target) {
      if (m_hitEffect == null) {
        return;
      }
      if (target.CurrentStateType == Assets.Script.Engine.CreatureStateType.Freeze) {
        return;
      }
      EffectAttachInfo effectAttachInfo = new EffectAttachInfo(m_hitEffect);
      effectAttachInfo.SetWorldCoordTransform(target.transform.position, target.transform.rotation);
      effectAttachInfo.Important = true;
      var hitEffectHandles = m_script.Attacker.AttachEffect(effectAttachInfo);
      m_hitEffectHandles.Add(hitEffectHandles);
    }

    void CreateDestroyHitEffect() {
      if (m_destroyHitEffect == null) {
        return;
      }
      EffectAttachInfo effectAttachInfo = new EffectAttachInfo(m_destroyHitEffect);
      effectAttachInfo.SetWorldCoordTransform(m_script.transform.position, m_script.transform.rotation);
      effectAttachInfo.Important = true;
      m_script.Attacker.AttachEffect(effectAttachInfo);
    }

    public void FixedUpdate() {
    }

    public void LateUpdate() {
    }

    public void OnHit(CreatureScript target, out DealResultOnHitWithDistance dealResultOnHit) {
      dealResultOnHit = null;
      // The freeze lasts until the shared end time: with the end at 3.5 s and a hit at 2.0 s, it
      // lasts 1.5 s. Only creatures this client controls are frozen, but every hit is recorded for
      // the destroy effect and for OnDestroy.
      float freezeDuration = m_allExplosionTime - m_elapsedTime;
      if (target.IsUnderMyControl) {
        target.FreezeStart(freezeDuration, true);
      }

      CreateHitEffect(target);
      m_catchTarget = true;
      m_targets.Add(target);
    }

    public void OnAvoid(CreatureScript target) {
    }

    public bool CanHitOnTriggerStay {
      get {
        return false;
      }
    }

    /// <summary>
    /// There is no per-target check: once active, any creature can be hit, and trigger-stay hits
    /// are turned off.
    /// </summary>
    public bool CanHit(CreatureScript target) {
      return m_activated;
    }

    public bool IsLongRange {
      get {
        if (m_script.m_rangeType == RangeType.Long) {
          return true;
        }
        else if (m_script.m_rangeType == RangeType.Short) {
          return false;
        }
        else {
          return true;
        }
      }
    }

    public bool CanDamage() {
      return true;
    }

    public void Update() {

      // Time counts from construction, not from activation.
      m_elapsedTime += Engine.Instance.DeltaTime;
      if (m_elapsedTime >= m_allExplosionTime) {

        if (m_effectHandle != null) {
          m_effectHandle.Destroy(false);
          m_effectHandle = null;
        }

        if (m_preEffectHandle != null) {
          m_preEffectHandle.Destroy(false);
          m_preEffectHandle = null;
        }

        foreach (var handle in m_hitEffectHandles) {
          handle.Destroy(false);
        }
        m_hitEffectHandles = null;
        if (m_catchTarget) {
          // The destroy effect's handle is not kept.
          CreateDestroyHitEffect();
        }

        m_script.FireDestroyDeal();
        m_script.DestroyGameObject();
      }
    }

    /// <summary>
    /// 破棄時に、捕らえた対象の凍結を解除してダウンさせる.
    /// </summary>
    public void OnDestroy() {
      // Targets not under this client's control were never frozen in OnHit, so they are skipped
      // here too.
      foreach (var target in m_targets) {
        if (!target.IsUnderMyControl) {
          continue;
        }
        target.ReleaseFreeze();
        target.OnDealResult(target.RotationY, DefeatType.Knockdown, GroggyType.None, true, m_script.Attacker, 0, 0, false, 0, false, false);
      }
    }

    public void ModifyDealSize() {
    }

  }
  
}
