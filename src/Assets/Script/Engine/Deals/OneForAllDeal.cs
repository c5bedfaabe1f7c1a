/*
 * One-shot area deal that lives for two FixedUpdate calls and then destroys itself, hitting each
 * creature at most once. A hit stamps the creature's OneForAllTimeStamp, and CanHit compares that
 * stamp against m_interval. Because the cooldown lives on the creature, it also blocks other
 * instances of this deal.
 */
using UnityEngine;
using System.Collections.Generic;
using S = ServerLibrary.Packets;

namespace Assets.Script.Engine.Deals {
  public class OneForAllDeal : IDeal {

    readonly DealDefineScript m_script;
    readonly GameObject m_explosionEffect;
    bool m_destroy;
    int m_currentHitCount;
    readonly bool  m_activated;
    readonly HashSet<S.NetID> m_ignoreHashSet;
    float m_interval;


    public OneForAllDeal(DealDefineScript script, float interval) {
      m_script = script;
      m_interval = interval;
      m_activated = true;
      m_ignoreHashSet = new HashSet<ServerLibrary.Packets.NetID>();
    }

    public void FixedUpdate() {
      if (!m_activated) {
        return;
      }
      // The first call only arms m_destroy; the second fires the destroy event and removes the
      // object, so hits can arrive between the two calls.
      if (m_destroy) {
        m_script.FireDestroyDeal();
        m_script.DestroyGameObject();
        return;
      }
      m_destroy = true;
    }

    public void LateUpdate() {
    }

    public void ModifyDealSize() {
    }

    public void OnAvoid(CreatureScript target) {
    }

    public void OnHit(CreatureScript target, out DealResultOnHitWithDistance dealResultOnHit) {
      dealResultOnHit = null;

      m_ignoreHashSet.Add(target.NetID);
      target.OneForAllTimeStamp = Time.timeSinceLevelLoad;
    }

    public bool CanHitOnTriggerStay {
      get {
        if (!m_activated) {
          return false;
        }
        return true;
      }
    }

    public bool CanHit(CreatureScript target) {
      if (!m_activated) {
        return false;
      }
      // With m_interval 1 and a stamp at 10.0 s, a check at 10.5 s gives 0.5 and is refused. Once
      // the window has passed, the ignore set still blocks any target this instance already hit.
      float interval = Time.timeSinceLevelLoad - target.OneForAllTimeStamp;
      if (interval < m_interval) {
        return false;
      }
      return !m_ignoreHashSet.Contains(target.NetID);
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
          return false;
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

  }
  
}
