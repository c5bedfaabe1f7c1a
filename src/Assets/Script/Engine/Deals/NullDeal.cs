/*
 * Do-nothing deal: every update hook is empty, every hit and damage query answers false, and OnHit
 * always hands back a null result.
 */
using S = ServerLibrary.Packets;
using UnityEngine;

namespace Assets.Script.Engine.Deals {

  public class NullDeal : IDeal {

    /// <summary>
    /// Holds no state, so instances are interchangeable.
    /// </summary>
    public NullDeal() {
    }

    public void FixedUpdate() {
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

    public void Update() {
    }

    public void OnDestroy() {
    }

    public void ModifyDealSize() {
    }

  }
  
}
