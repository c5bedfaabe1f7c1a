/*
 * Spawns a deal at the engine's current target and, after a delay, chases that target across the
 * nav mesh, hitting creatures it touches until its maintain time runs out or the attacker stops
 * skilling. The constructor places the object, attaches effects, adds a NavMeshAgent and starts
 * ActivateCoroutine. Until that coroutine sets m_activated, collision is off and Update, CanHit
 * and CanHitOnTriggerStay do nothing. Each active Update advances m_elapsedTime, picks a new
 * target if the old one is lost or dead, and steps toward it. OnHit scales the script's
 * accumulated power by that same elapsed time.
 */
using S = ServerLibrary.Packets;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using Assets.Script.Engine.Effect;

namespace Assets.Script.Engine.Deals {
  public class MoveDeal : IDeal {

    private DealDefineScript m_script;

    float m_elapsedTime;

    readonly float m_maintainTime;

    readonly float m_moveSpeed;

    readonly MultiHitManager m_multiHitManager;

    IEffectHandle m_effectHandle;

    IEffectHandle m_subEffectHandle;

    IEffectHandle m_preSubEffectHandle;

    CreatureScript m_target;

    NavMeshAgent m_navMeshAgent;

    bool m_activated;

    /// <summary>
    /// Power at full charge. OnHit scales it by m_elapsedTime / m_accDamageApplyTime without
    /// clamping: with an apply time of 2 s, a hit at 1 s gives half this value and a hit at 3 s
    /// gives 1.5 times it. An apply time of 0 skips the write.
    /// </summary>
    float m_accmulatePowerValue;

    float m_accDamageApplyTime;

    public MoveDeal(DealDefineScript script, float maintainTime, float moveSpeed, GameObject effect, float dealInterval, int preSubEffectID, int subEffectID, float delay, float accmulatePowerValue, float accDamageApplyTime) {
      m_script = script;
      m_maintainTime = maintainTime;
      m_moveSpeed = moveSpeed;
      m_accmulatePowerValue = accmulatePowerValue;
      m_accDamageApplyTime = accDamageApplyTime;
      // Multi-hit is always on here. dealInterval goes to the manager, which CanHit, OnHit and
      // OnAvoid consult for each target.
      m_multiHitManager = new MultiHitManager(true, dealInterval);
      CreateEffect(effect);
      CreateSubEffect(preSubEffectID, true);

      // If the repository has no creature for the current target NetID, placement falls back to 20
      // units along world +Z from the attacker.
      FindTarget();
      if (m_target != null) {
        m_script.transform.position = m_target.Transform.position;
      }
      else {
        m_script.transform.position = script.Attacker.transform.position + new Vector3(0.0f, 0.0f, 20.0f);
      }
      // The agent is added after the position is set, so it starts from the spawn point; OnDestroy
      // removes it again.
      m_script.gameObject.AddComponent<NavMeshAgent>();

      m_navMeshAgent = m_script.GetComponent<NavMeshAgent>();
      m_navMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
      m_script.CollisionEnabled = false;
      m_script.StartCoroutine(ActivateCoroutine(delay, subEffectID));
    }

    IEnumerator ActivateCoroutine(float delay, int subEffectID) {
      yield return new WaitForSeconds(delay);
      m_script.CollisionEnabled = true;
      m_activated = true;
      CreateSubEffect(subEffectID, false);
    }

    void FindTarget() {
      S.NetID target = Engine.Instance.CurrentTargetNetID;
      m_target = Engine.Instance.CreatureRepository.Get(target);
    }

    void CreateEffect(GameObject effect) {
      if (effect == null) {
        return;
      }
      
      EffectAttachInfo effectAttachInfo = new EffectAttachInfo(effect);
      effectAttachInfo.SetWorldCoordTransform(m_script.transform.position, m_script.transform.rotation);
      effectAttachInfo.ParentTransform = m_script.transform;
      effectAttachInfo.Important = true;
      m_effectHandle = m_script.Attacker.AttachEffect(effectAttachInfo);
      m_effectHandle.Hide(false);
    }

    void CreateSubEffect(int subEffectID, bool isPre) {
      // An ID of -1 means no sub-effect. The pre sub-effect is attached at construction and the
      // regular one only on activation.
      if (subEffectID == -1) {
        return;
      }
      EffectTableID subEffectTableID = new EffectTableID(subEffectID);
      EffectAttachInfo subEffectAttachInfo = new EffectAttachInfo(subEffectTableID);
      subEffectAttachInfo.OtherTransform = m_script.transform;
      subEffectAttachInfo.Important = true;
      if (!isPre) {
        m_subEffectHandle = m_script.Attacker.AttachEffect(subEffectAttachInfo);
      }
      else {
        m_preSubEffectHandle = m_script.Attacker.AttachEffect(subEffectAttachInfo);
      }
    }

    public void FixedUpdate() {
    }

    public void LateUpdate() {
    }

    public void OnHit(CreatureScript target, out DealResultOnHitWithDistance dealResultOnHit) {
      dealResultOnHit = null;
      if (m_accDamageApplyTime != 0.0f) {
        float elapsedRate = m_elapsedTime / m_accDamageApplyTime;
        float accumulatePowerValue = elapsedRate * m_accmulatePowerValue;
        m_script.AccumulatePowerValue = accumulatePowerValue;
      }
      m_multiHitManager.OnHit(target);
    }

    /// <summary>
    /// An avoided hit is recorded in the multi-hit manager the same as a real hit, so CanHit treats
    /// that target alike afterwards.
    /// </summary>
    public void OnAvoid(CreatureScript target) {
      m_multiHitManager.OnHit(target);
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
      return m_multiHitManager.CanHit(target);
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
      if (!m_activated) {
        return;
      }

      float dt = Engine.Instance.DeltaTime;

      m_elapsedTime += dt;

      // Teardown hides, destroys and clears each effect handle before firing the destroy event and
      // removing the game object.
      if (m_elapsedTime >= m_maintainTime || !m_script.Attacker.IsSkilling) {
        if (m_effectHandle != null) {
          m_effectHandle.SetActive(false);
          m_effectHandle.Destroy(false);
          m_effectHandle = null;
        }
        if (m_subEffectHandle != null) {
          m_subEffectHandle.SetActive(false);
          m_subEffectHandle.Destroy(false);
          m_subEffectHandle = null;
        }
        if (m_preSubEffectHandle != null) {
          m_preSubEffectHandle.SetActive(false);
          m_preSubEffectHandle.Destroy(false);
          m_preSubEffectHandle = null;
        }
        m_script.FireDestroyDeal(true);
        m_script.DestroyGameObject();
      }
      else {
        if (Util.IsNull(m_target) || m_target.CurrentStateType == CreatureStateType.Dead) {
          FindTarget();
        }
        Move();
      }
    }

    void Move() {
      if (m_navMeshAgent == null || !m_navMeshAgent.isActiveAndEnabled) {
        return;
      }
      if (m_target == null) {
        return;
      }

      // Steps at a fixed speed toward the target each frame rather than setting an agent
      // destination. With speed 10 and a 0.02 s delta the deal moves 0.2 units, and the agent's
      // Move keeps it on the nav mesh. When the deal sits exactly on the target the direction is
      // zero and it stays put.
      Vector3 direction = (m_target.Transform.position - m_script.transform.position).normalized;
      Vector3 trueVelocity = m_moveSpeed * Engine.Instance.DeltaTime * direction;
      m_navMeshAgent.Move(trueVelocity);
    }

    public void OnDestroy() {
      if (m_navMeshAgent != null) {
        GameObject.Destroy(m_navMeshAgent);
        m_navMeshAgent = null;
      }
    }

    public void ModifyDealSize() {
    }

  }
  
}
