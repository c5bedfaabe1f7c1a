/*
 * Changes a creature into later phases as its HP falls past thresholds. Init links each
 * Transformation to this owner, hides their after-objects and shows the base ones. Each frame,
 * Process does the following for a creature this client controls: it turns current HP into a
 * percent, picks a newly crossed threshold, applies it and sends a CreatureTransformPacket. Apply
 * also reserves a delayed swap of the visible objects, which ChangeTransformationShape performs
 * when the countdown ends, whether or not the creature is controlled here. While m_skipWhenDead is
 * set, a dead creature skips all of this.
 */
using System;
using System.Collections.Generic;
using ServerLibrary.Packets;
using Assets.Script.Common;

namespace Assets.Script.Engine
{
    public class CreatureTransformationScript : UnityEngine.MonoBehaviour, IEventReceiverContainer
    {
        private CreatureScript m_creature;
        /// <summary>
        /// Countdown in engine time until the reserved shape swap happens.
        /// </summary>
        private float m_delay;

        public bool m_skipWhenDead = true;

        /// <summary>
        /// One HP phase: its threshold, the effect, sound, animation and component changes applied
        /// on entry, and the objects shown after the swap.
        /// </summary>
        [Serializable]
        public class Transformation
        {
            public bool m_crossFade = true;
            public string m_transformationAnimationName;
            /// <summary>
            /// Seconds between Apply and swapping the visible objects to m_after.
            /// </summary>
            public float m_delay;
            /// <summary>
            /// The phase triggers when the HP percent is at or below this value.
            /// </summary>
            public int m_thresholdHpPercent;
            public UnityEngine.GameObject m_effectPrefab;
            public string m_audioID;
            public UnityEngine.RuntimeAnimatorController m_animatorController;
            public MotionEffectScript m_motionEffect;
            public MotionSoundScript m_motionSound;
            public CreatureSkillScript m_skillScript;
            public bool m_changeColliderDirection;
            public ColliderDirection m_colliderDirection;
            public bool m_changeRageSkillIndex;
            public int m_rageSkillIndex;
            public bool m_changeScale;
            public float m_scaleValue;

            public UnityEngine.GameObject[] m_after = new UnityEngine.GameObject[0];
            public EventReceiveSocket[] m_eventSockets = new EventReceiveSocket[0];
            /// <summary>
            /// Set by the first passing Check and never cleared here, so each phase can trigger at
            /// most once.
            /// </summary>
            private bool m_checked = false;
            
            private CreatureTransformationScript m_owner; 
     
            /// <summary>
            /// Stores the owner that Apply uses and hides m_after until this phase's swap.
            /// </summary>
            public void Init(CreatureTransformationScript owner)
            {
                m_owner = owner;
                for (int i = 0; i < m_after.Length; ++i)
                {
                    if(m_after[i] != null)
                    {
                        m_after[i].SetActive(false);
                    }
                }                
            }

            public bool Check(int hpPercent)
            {
                if (m_checked)
                {
                    return false;
                }

                // Example: a threshold of 50 passes at HP 50 and below, while HP 51 fails and can
                // be checked again later.
                if (m_thresholdHpPercent >= hpPercent)
                {
                    m_checked = true;
                    return true;
                }   
                
                return false;
            }

            /// <summary>
            /// Changes happen in this order on entry; the object swap comes later through the
            /// owner's countdown.
            /// </summary>
            public void Apply()
            {
                if (m_effectPrefab != null)
                {
                    var effect = new Effect.EffectAttachInfo(m_effectPrefab);
                    effect.Important = true;
                    m_owner.m_creature.AttachEffect(effect);
                }

                if (string.IsNullOrEmpty(m_audioID) == false)
                {
                    AudioController.Play(m_audioID, m_owner.transform);
                }

                if (m_eventSockets != null)
                {
                    for (int i = 0; i < m_eventSockets.Length; ++i)
                    {
                        m_eventSockets[i].Activate(m_owner.m_creature, m_owner.gameObject);
                    }
                }

                m_owner.m_creature.ReplaceAnimatorRelatives(m_animatorController, m_motionEffect, m_motionSound, m_skillScript); // 리플레이스를 변신 적용 직후에 해줘야함(최초 몬스터 스폰 시)

                if(m_changeColliderDirection)
                {
                    m_owner.m_creature.ChangeColliderDirection(m_colliderDirection);
                }

                if (m_changeRageSkillIndex)
                {
                    m_owner.m_creature.ButtonMapping.RageSkill = m_rageSkillIndex;
                }

                if (m_changeScale)
                {
                    m_owner.m_creature.transform.localScale = new UnityEngine.Vector3(m_scaleValue, m_scaleValue, m_scaleValue);
                }

                // 변신 애니메이션
                if (string.IsNullOrEmpty(m_transformationAnimationName) == false)
                {
                    bool crossFade = m_crossFade;
                    m_owner.m_creature.Acting(m_transformationAnimationName, false, 0, null, 0f, false, 0f, false, Turn.NotChange, Turn.NotChange, true, false, false, false, false, true, true, true, crossFade); // 끊어질 수 있으면 액션 적용
                }
            }
        }

        public UnityEngine.GameObject[] m_before = new UnityEngine.GameObject[0];
        public Transformation[] m_transformations = new Transformation[0];

        /// <summary>
        /// The value -1 means the base form, whose visible objects are m_before.
        /// </summary>
        private int m_curTransformationIndex = -1;
        /// <summary>
        /// Differs from m_curTransformationIndex while a swap is pending.
        /// </summary>
        private int m_nextTransformationIndex = -1;
        
        public void Init(CreatureScript creature)
        {
            m_creature = creature;
            for (int i = 0; i < m_transformations.Length; ++i)
            {
                m_transformations[i].Init(this);
            }
            for (int i = 0; i < m_before.Length; ++i)
            {
                if (m_before[i] != null)
                {
                    m_before[i].SetActive(true);
                }
            }
        }

        public void Process()
        {
            // A pending shape swap also waits while the creature is dead.
            if(m_skipWhenDead && m_creature.IsDead)
            {
                return;
            }

            // Only the controlling client picks a phase, but the swap below runs for every
            // creature.
            if (m_creature.IsUnderMyControl)
            {
                int index = CheckTransformation();
                if (index != -1)
                {
                    Apply(index);
                }
            }

            ChangeTransformationShape();
        }

        int GetTransformationIndex(int hpPercent)
        {
            int newIndex = -1;

            for (int index = 0; index < m_transformations.Length; ++index)
            {
                Transformation transform = m_transformations[index];
                // Each passing Check consumes its phase even when another phase wins, so phases
                // skipped by a large HP drop never apply later.
                if (transform.Check(hpPercent))
                {
                    // IsLess(best, candidate) is true when the candidate's threshold is lower, so
                    // the lowest crossed threshold wins. Example: with thresholds 70 and 40 and HP
                    // falling from 80 to 35 in one frame, both pass and 40 is chosen.
                    if (newIndex == -1 || IsLess(m_transformations[newIndex], transform))
                    {
                        newIndex = index;
                    }
                }
            }

            return newIndex;
        }

        bool IsLess(Transformation compare, Transformation current)
        {
            return compare.m_thresholdHpPercent > current.m_thresholdHpPercent;
        }

        int CheckTransformation()
        {
            // Example: an HpRate of 0.695 gives 69.5, which rounds up to 70 and still meets a
            // threshold of 70.
            int hpPercent = UnityEngine.Mathf.CeilToInt(m_creature.HpRate * 100.0f); // 119.999996 같은 값으로 처리되면 체크 실패
            return GetTransformationIndex(hpPercent);
        }

        /// <summary>
        /// Applies the phase at the given index without a threshold check, reserves its swap, and
        /// sends the creature's NetID and the index in a CreatureTransformPacket.
        /// </summary>
        public void Apply(int index)
        {
            m_transformations[index].Apply();
            ReserveTransformation(index, m_transformations[index].m_delay);

            m_creature.SendPacket(new CreatureTransformPacket(m_creature.NetID, index));
        }

        void ChangeTransformationShape()
        {
            // Equal indices mean no swap is pending.
            if (m_nextTransformationIndex == m_curTransformationIndex)
            {
                return;
            }

            // Example: a phase delay of 0.5 swaps the objects once 0.5 of DeltaTime has
            // accumulated.
            m_delay -= Engine.Instance.DeltaTime;
            if (m_delay <= 0.0f)
            {
                // Hides whatever is visible now: the base objects when leaving index -1, otherwise
                // the current phase's after-objects.
                if (m_curTransformationIndex == -1)
                {
                    SetActive(m_before, false);
                }
                else
                {
                    SetActive(m_transformations[m_curTransformationIndex].m_after, false);
                }
                SetActive(m_transformations[m_nextTransformationIndex].m_after, true);
                m_curTransformationIndex = m_nextTransformationIndex;
            }
        }

        void SetActive(UnityEngine.GameObject[] objects, bool active)
        {
            for (int i = 0; i < objects.Length; ++i)
            {
                if (objects[i] != null)
                {
                    objects[i].SetActive(active);
                }
            }
        }

        void ReserveTransformation(int newIndex, float delay)
        {
            m_nextTransformationIndex = newIndex;
            m_delay = delay;
        }

        /// <summary>
        /// Labels each phase's socket array with its index and threshold, so index 1 with threshold
        /// 40 gives Transformation 1 HP 40%.
        /// </summary>
        public IEnumerable<KeyValuePair<string, EventReceiveSocket[]>> EventReceiverSocketArrays
        {
            get
            {
                if (m_transformations == null)
                {
                    yield break;
                }

                for (int i = 0; i < m_transformations.Length; ++i)
                {
                    string name = string.Format("Transformation {0} HP {1}%", i, m_transformations[i].m_thresholdHpPercent);
                    yield return new KeyValuePair<string, EventReceiveSocket[]>(name, m_transformations[i].m_eventSockets);
                }
            }
        }

        /// <summary>
        /// Replaces each phase's socket array with the cleaner's result and skips null phases and
        /// null arrays.
        /// </summary>
        public void EventReceiverSocketsCleaning()
        {
            if (m_transformations == null)
            {
                return;
            }

            for (int i = 0; i < m_transformations.Length; ++i)
            {
                Transformation transformation = m_transformations[i];
                if (transformation == null || transformation.m_eventSockets == null)
                {
                    continue;
                }
                transformation.m_eventSockets = EventReceiverSocketsCleaner.Cleaning(transformation.m_eventSockets);
            }
        }
    }
}
