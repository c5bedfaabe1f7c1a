/*
 * Times a weapon trail effect on a creature: Link checks that the creature has a drawer for the
 * chosen bone and arms the effect, LateUpdate waits m_delay seconds, starts the drawer, keeps it
 * running for m_keepTime seconds, then stops it. The state moves from Idle to Ready to Start to
 * End, and Unlink resets it to Idle, stopping the drawer only if it had started.
 */
using UnityEngine;

namespace Assets.Script.Engine.WeaponTrail
{
    /// <summary>
    /// WeaponTrailを制御する.
    /// </summary>
    public class WeaponTrailScript : AbstractEffectLinkScript
    {
        /* ここからはInspector上希望/調整可能-------------------------------------------- */
        public WeaponBoneType m_bone;
        public float m_delay = 0.0f;
        public float m_keepTime = 1.0f;
        public Material m_overrideMaterial;
        /* ----------------------------------------------------------------------------- */
        State m_state;
        float m_elapsedTime;
        CreatureScript m_targetCreature;

        /// <summary>
        /// If there is no creature or no drawer for m_bone, the state stays Idle and LateUpdate
        /// does nothing.
        /// </summary>
        public override void Link(Transform thisTransformOwner, Transform otherTransformOwner) {
            /* 必要な変数の初期化 */
            m_state = State.Idle;
            m_elapsedTime = 0;

            var targetGameObject = thisTransformOwner.gameObject;
            var creature = targetGameObject.GetComponent<CreatureScript>();
            if (Util.IsNull(creature)) {
                return;
            }

            var weaponTrailEmitter = creature.TrailDrawers;
            if (!weaponTrailEmitter.ContainsKey(m_bone)) {
                return;
            }
            
            /* 対象のキャラクターと保存しておく */
            m_targetCreature = creature;
            m_state = State.Ready;

            // The component is enabled only after a successful link, so LateUpdate runs only once
            // there is a target.
            enabled = true;
        }

        public override void Unlink() {
            // Only the Start state has a running drawer, so stopping is skipped in the other
            // states.
            if (m_state == State.Start) {
                StopTrail();
            }

            m_elapsedTime = 0;
            m_state = State.Idle;
            m_targetCreature = null;
        }

        void LateUpdate() {
            if (m_state == State.Idle || m_state == State.End) {
                /* 処理を行わない状態なので抜ける */
                return;
            }

            // Unlike the emitter's clock, this one is not scaled by the creature's animation
            // speed.
            m_elapsedTime += Engine.Instance.DeltaTime;

            if (m_state == State.Ready) {
                /* まだ待機中 */
                if (m_elapsedTime < m_delay) {
                    return;
                }

                /* 開始に移行 */
                m_elapsedTime = 0;
                m_state = State.Start;
                StartTrail();
            }
            else if (m_state == State.Start) {
                /* 処理中 */
                if (m_elapsedTime < m_keepTime) {
                    return;
                }
                m_elapsedTime = 0;
                m_state = State.End;
                StopTrail();
            }
        }

        /// <summary>
        /// The material is chosen before Start, so the drawer begins with either the override or
        /// its own material.
        /// </summary>
        void StartTrail() {
            // Material
            if (m_overrideMaterial == null) {
                m_targetCreature.TrailDrawers[m_bone].RestoreMaterial();
            }
            else {
                m_targetCreature.TrailDrawers[m_bone].OverrideMaterial(m_overrideMaterial);
            }

            m_targetCreature.TrailDrawers[m_bone].Start();
        }

        void StopTrail() {
            m_targetCreature.TrailDrawers[m_bone].Reset();
            // A drawer that had no override still has its own material, so restoring is skipped.
            if (m_overrideMaterial != null) {
                m_targetCreature.TrailDrawers[m_bone].RestoreMaterial();
            }
        }

        private enum State
        {
            Idle,
            Ready,
            Start,
            End,
        }
    }
}
