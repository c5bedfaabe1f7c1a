/*
 * Tries once, at construction, to stick its target to the attacker's weapon bone, and keeps it
 * there until the attacker's animation-bound maintain time ends. The stick only starts for a
 * non-statue target that this client controls. It also requires the target to be within the enable
 * distance of a point along the weapon bone, unless that distance is zero or less. FixedUpdate
 * polls MaintainTimeManager with the attacker's animation ID; when it reports false, it ends the
 * stick and destroys the object. It never hits or damages.
 */
using UnityEngine;

namespace Assets.Script.Engine.Deals {
  public class StickDeal : IDeal {

    readonly DealDefineScript m_script;

    readonly CreatureScript m_target;

    readonly MaintainTimeManager m_maintainTimeManager;

    readonly bool m_isWeak;

    readonly StickDefeatType m_defeatType;

    public StickDeal(DealDefineScript script, Assets.Script.Common.ITarget target, float maintainTime, float stickEnableDistance, bool isWeak, StickDefeatType defeatType) {
      m_script = script;
      // A target that is not a CreatureScript becomes null, and TargetExists then stays false.
      m_target = target as CreatureScript;
      m_isWeak = isWeak;
      m_defeatType = defeatType;
      StickToAttacker(stickEnableDistance);
      m_maintainTimeManager = new MaintainTimeManager(maintainTime, m_script.Attacker.AnimationID, false);
    }

    bool TargetExists {
      get {
        return !Util.IsNull(m_target) && m_target.IsUnderMyControl;
      }
    }

    void StickToAttacker(float stickEnableDistance) {

      if (!TargetExists) {
        return;
      }

      if (m_target.CreatureType == CreatureType.Statue) {
        return;
      }

      WeaponBoneInfo weaponBoneInfo;
      // The script's bone type picks the first or second weapon bone, and the same type is passed
      // to StartSticked.
      if (m_script.m_weaponBoneType == WeaponBoneType.Main) {
        weaponBoneInfo = m_script.Attacker.m_weaponBoneInfo1;
      }
      else {
        weaponBoneInfo = m_script.Attacker.m_weaponBoneInfo2;
      }

      if (stickEnableDistance <= 0) {
        DefeatType defeatType = m_script.GetStickDefeatType(m_defeatType);
        m_target.StartSticked(m_script.Attacker, m_script.m_weaponBoneType, defeatType, m_isWeak);
      }
      else {
        if (GetDistanceFromWeaponBone(weaponBoneInfo) <= stickEnableDistance) {
          DefeatType defeatType = m_script.GetStickDefeatType(m_defeatType);
          m_target.StartSticked(m_script.Attacker, m_script.m_weaponBoneType, defeatType, m_isWeak);
        }
      }
    }

    float GetDistanceFromWeaponBone(WeaponBoneInfo weaponBoneInfo) {
      // Measures from a point 80% along the bone direction: with a bone length of 1.5, that point
      // is 1.2 units from the bone origin.
      Vector3 temp = weaponBoneInfo.m_direction.normalized * weaponBoneInfo.m_length * 0.8f;
      Vector3 result = weaponBoneInfo.m_bone.position + temp;
      return (m_target.Position - result).magnitude;
    }
    
    public void FixedUpdate() {
      if (!m_maintainTimeManager.FixedUpdate(m_script.Attacker.AnimationID)) {
        if (TargetExists) {
          m_target.EndSticked();
        }
        m_script.DestroyGameObject();
      }
    }

    public void LateUpdate() {
    }

    public void Update() {
    }

    public void OnDestroy() { 
    }

    public void OnHit(CreatureScript target, out DealResultOnHitWithDistance dealResultOnHit) {
      dealResultOnHit = null;
    }

    public void OnAvoid(CreatureScript target) {
    }

    public bool CanHitOnTriggerStay {
      get {
        return false;
      }
    }

    public bool CanHit(CreatureScript target) {
      return false;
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
          // Range types other than Long and Short count as short range.
          return false;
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
