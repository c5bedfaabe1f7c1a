/*
 * Straight-moving projectile whose start point and heading come from a seeded choice among the
 * attacker's pattern tables. The constructor picks a pattern with GetRandom, takes the offset
 * named by that pattern's entry at the attacker's shared bullet index, positions and aims the
 * bullet, then advances the index for the next bullet. FixedUpdate moves it a fixed distance per
 * physics step until its travel exceeds m_maxDistance. A single-hit bullet is destroyed on its
 * first hit, while a multi-hit one keeps going until m_maxHitCount hits.
 */
using Assets.Script.Engine.Effect;
using System;
using System.Linq;
using S = ServerLibrary.Packets;
using UnityEngine;

namespace Assets.Script.Engine.Deals {
  public class RandomBulletDeal : IDeal {

    readonly DealDefineScript m_script;

    IEffectHandle m_effectHandle;

    readonly float m_maxDistance;

    float m_elapsedDistance;

    readonly float m_speed;

    Vector3 m_dir;

    readonly MultiHitManager m_multiHitManager;

    readonly bool m_multiHit;

    /// <summary>
    /// Counts hits only for multi-hit bullets; once it reaches m_maxHitCount, CanHit refuses every
    /// target.
    /// </summary>
    int m_hitCount;

    readonly int m_maxHitCount;

    int m_randomValue;

    public RandomBulletDeal(DealDefineScript script, GameObject bulletEffect, Vector3 offset, float rotationY, float speed, float maxDistance, bool multiHit, float dealInterval, int maxHitCount, RandomBulletType randomBulletType, int randomSeed) {
      m_script = script;
      m_maxDistance = maxDistance;
      m_speed = speed;
      m_maxHitCount = maxHitCount;
      m_multiHit = multiHit;
      m_multiHitManager = new MultiHitManager(multiHit, dealInterval);

      // The bullet starts at the attacker, so the TransformPoint calls below read the offsets
      // relative to the attacker's position and the deal's rotation.
      m_script.transform.position = m_script.Attacker.Position;

      // These reads yield null when PatternBulletScript is absent, which the table checks below
      // treat as missing.
      Vector3[] singleOffsets = script.Attacker.PatternBulletScript != null ? script.Attacker.PatternBulletScript.m_randomSingleBulletOffsets : null;
      RandomBulletPattern[] singlePatterns = script.Attacker.PatternBulletScript != null ? script.Attacker.PatternBulletScript.m_randomSingleBulletPatterns : null;

      RandomBulletOffset[] doubleOffsets = script.Attacker.PatternBulletScript != null ? script.Attacker.PatternBulletScript.m_randomDoubleBulletOffsets : null;
      RandomBulletPattern[] doublePatterns = script.Attacker.PatternBulletScript != null ? script.Attacker.PatternBulletScript.m_randomDoubleBulletPatterns : null;


      // The index is shared state on the attacker's pattern script, so successive bullets read
      // successive entries of the chosen pattern.
      int currentBulletIndex = 0;
      if (script.Attacker.PatternBulletScript != null) {
        currentBulletIndex = script.Attacker.PatternBulletScript.CurrentBulletIndex;
      }

      // Returning early on missing tables leaves the effect unset, and the
      // bullet index is not advanced.
      if (randomBulletType == RandomBulletType.Single) {

        if (singleOffsets == null) {
          return;
        }

        if (singlePatterns == null) {
          return;
        }
        
        Vector3[] originalOffsets = singleOffsets;
        // Two lookups: the seed picks a pattern (seed 7 with 3 patterns gives pattern 1), and that
        // pattern's entry at the bullet index picks the offset used.
        int indexOfPattern = GetRandom(randomSeed, singlePatterns);
        int[] bullets = singlePatterns[indexOfPattern].m_pattern;
        m_script.transform.position = m_script.transform.TransformPoint(offset + originalOffsets[bullets[currentBulletIndex]]);
        m_dir = CommonMath.RotateToVec3(m_script.transform.rotation.eulerAngles.y + rotationY);
      } 
      if (randomBulletType == RandomBulletType.Double) {

        if (doubleOffsets == null) {
          return;
        }

        if (doublePatterns == null) {
          return;
        }

        RandomBulletOffset[] originalOffsets = doubleOffsets;
        int indexOfPattern = GetRandom(randomSeed, doublePatterns);
        int[] bullets = doublePatterns[indexOfPattern].m_pattern;
        // Double offsets carry their own extra yaw, added on top of the deal rotation and
        // rotationY.
        m_script.transform.position = m_script.transform.TransformPoint(offset + originalOffsets[bullets[currentBulletIndex]].m_offset);
        m_dir = CommonMath.RotateToVec3(m_script.transform.rotation.eulerAngles.y + rotationY + originalOffsets[bullets[currentBulletIndex]].m_rotationY);
      }

      m_dir.Normalize();


      if (script.Attacker.PatternBulletScript != null) {
        script.Attacker.PatternBulletScript.CurrentBulletIndex++;
      }

      CreateEffect(bulletEffect);
    }

    /// <summary>
    /// A seed of -1 logs a warning and falls back to pattern 0; other seeds map onto the pattern
    /// count by remainder.
    /// </summary>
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

    void CreateEffect(GameObject effect) {
      if (effect == null) {
        return;
      }
      EffectAttachInfo effectAttachInfo = new EffectAttachInfo(effect);
      effectAttachInfo.SetWorldCoordTransform(m_script.transform.position, m_script.transform.rotation);
      effectAttachInfo.Important = true;
      effectAttachInfo.ParentTransform = m_script.transform;
      m_effectHandle = m_script.Attacker.AttachEffect(effectAttachInfo);
    }

    /// <summary>
    /// Travel is tracked by distance, not time. With speed 10 and a 0.02 s fixed step, each call
    /// adds 0.2, so a 5-unit range ends after about 25 steps.
    /// </summary>
    public void FixedUpdate() {
      float deltaDistance = m_speed * Engine.Instance.FixedDeltaTime;
      m_elapsedDistance += deltaDistance;
      if (m_elapsedDistance > m_maxDistance) {
        DestroyBullet();
        return;
      }

      ProcessMove(deltaDistance);
    }

    void DestroyBullet() {
      if (m_effectHandle != null) {
        m_effectHandle.Destroy(false);
        m_effectHandle = null;
      }

      m_script.FireDestroyDeal();
      m_script.DestroyGameObject();
    }

    void ProcessMove(float deltaDistance) {
      Vector3 deltaPosition = m_dir * deltaDistance;
      m_script.transform.position += deltaPosition;
      m_script.transform.rotation = Quaternion.LookRotation(deltaPosition);
    }

    public void LateUpdate() {
    }

    public void OnHit(CreatureScript target, out DealResultOnHitWithDistance dealResultOnHit) {
      dealResultOnHit = null;
      m_multiHitManager.OnHit(target);

      // A single-hit bullet is removed on its first hit, after the manager has recorded that hit.
      if (!m_multiHit) {
        DestroyBullet();
      }
      else {
        m_hitCount++;
      }
    }

    public void OnAvoid(CreatureScript target) {
    }

    /// <summary>
    /// Only multi-hit bullets keep hitting creatures that stay inside the trigger.
    /// </summary>
    public bool CanHitOnTriggerStay {
      get {
        return m_multiHit;
      }
    }

    public bool CanHit(CreatureScript target) {
      if (m_hitCount >= m_maxHitCount) {
        return false;
      }
      return m_multiHitManager.CanHit(target);
    }

    /// <summary>
    /// Range types other than Long and Short count as long range.
    /// </summary>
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
    }

    public void OnDestroy() {
    }

    public void ModifyDealSize() {
    }

  }
  
}
