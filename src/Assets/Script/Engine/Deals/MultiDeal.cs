/*
 * Fires the script's multi-deal on its first FixedUpdate and destroys its own game object; it
 * never hits, damages or reacts to hits.
 */
using UnityEngine;
using S = ServerLibrary.Packets;

namespace Assets.Script.Engine.Deals {
  public class MultiDeal : IDeal {

    readonly DealDefineScript m_script;

    bool m_fired;

    public MultiDeal(DealDefineScript script) {
      m_script = script;
    }

    public void Update() {
    }

    public void FixedUpdate() {
      // m_fired stops the fire-and-destroy from repeating if FixedUpdate runs again before the
      // object is gone.
      if (m_fired) {
        return;
      }
      m_script.FireMultiDeal();
      m_script.DestroyGameObject();
      m_fired = true;
    }

    public void LateUpdate() {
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
        return false;
      }
    }

    public bool CanDamage() {
      return false;
    }

    public void OnDestroy() {
    }

    public void ModifyDealSize() {
    }

  }
  
}
