/*
 * Drags every creature it has touched toward a point beside the attacker for a fixed time, then
 * destroys itself without dealing damage. OnHit only records targets by NetID. Each Update pulls
 * all recorded targets with a strength that ramps up over the deal's lifetime.
 */
using UnityEngine;
using System.Collections.Generic;
using S = ServerLibrary.Packets;

namespace Assets.Script.Engine.Deals {
  public class PullDeal : IDeal {

    readonly DealDefineScript m_script;

    float m_remainTime;

    readonly float m_speed;

    readonly Vector3 m_offset;

    readonly float m_maintainTime;

    readonly Dictionary<S.NetID, CreatureScript> m_targets = new Dictionary<S.NetID, CreatureScript>();

    public PullDeal(DealDefineScript script, float maintainTime, float speed, Vector3 offset) {
      m_script = script;
      m_maintainTime = maintainTime;
      m_remainTime = maintainTime;
      m_speed = speed;
      m_offset = offset;
      // Parenting to the attacker makes the deal's collider follow the attacker as it moves.
      script.transform.parent = script.Attacker.transform;
    }

    public void Update() {
      float dt = Engine.Instance.DeltaTime;
      m_remainTime -= dt;
      if (m_remainTime <= 0.0f) {
        m_script.DestroyGameObject();
        return;
      }

      // Without an attacker there is no pull origin, but the countdown above still runs, so the
      // deal expires on time.
      if (!m_script.AttackerExists) {
        return;
      }

      // The rate starts at 0.3 and reaches 1 once 70% of the time has passed. With a maintain time
      // of 2 s and 0.5 s elapsed it is 0.55, and its square, 0.3025, scales dt * speed.
      float elapsedRate = Mathf.Clamp01(0.3f + (m_maintainTime - m_remainTime) / m_maintainTime);
      float amount = dt * m_speed * elapsedRate * elapsedRate;

      // m_offset is in the attacker's local space.
      Vector3 original = m_script.Attacker.transform.TransformPoint(m_offset);
      foreach (CreatureScript targetChar in m_targets.Values) {
        m_script.Pull(targetChar, amount, original, true);
      }
    }

    public void OnDestroy() {
    }

    public void FixedUpdate() {
    }

    public void LateUpdate() {
    }

    public void OnHit(CreatureScript target, out DealResultOnHitWithDistance dealResultOnHit) {
      dealResultOnHit = null;
      if (m_targets.ContainsKey(target.NetID)) {
        return;
      }
      m_targets.Add(target.NetID, target);
    }

    public void OnAvoid(CreatureScript target) {
    }

    public bool CanHitOnTriggerStay {
      get {
        return true;
      }
    }

    public bool CanHit(CreatureScript target) {
      return true;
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
      return false;
    }

    public void ModifyDealSize() {
    }

  }
  
}
