/*
 * Contract for an object that deals damage, with per-frame, fixed and late updates, hit and avoid
 * callbacks, range checks and a destroy hook.
 */
using ServerLibrary.Packets;
using UnityEngine;

namespace Assets.Script.Engine
{
    public interface IDeal
    {
        void FixedUpdate();
        void LateUpdate();
        /// <summary>
        /// OnHit reports its outcome through the out parameter, so every implementation must assign
        /// it before returning.
        /// </summary>
        void OnHit(CreatureScript target, out DealResultOnHitWithDistance dealResultOnHit);
        void OnAvoid(CreatureScript target);
        bool CanHitOnTriggerStay { get; }
        bool CanHit(CreatureScript target);
        bool IsLongRange { get; }
        bool CanDamage();
        void Update();
        void OnDestroy();
        void ModifyDealSize();
    }
}
