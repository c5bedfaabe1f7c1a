/*
 * Spawns and drives a set of companion avatar objects that follow a creature. Create instantiates
 * each configured prefab, after which the owning animation manager forwards every played state and
 * calls Process each frame. Most states start on each avatar after its own random delay, while
 * stand, run and walk start immediately at a random offset into the state. The varied timing keeps
 * the copies out of lockstep. While running, each avatar's yaw sways by its own oscillating
 * offset.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Assets.Script.Engine
{
    [Serializable]
    public class CreatureAvataInfo
    {
        public GameObject m_avatar;
        public Animator Animator { get; set; }
        public GameObject Instance { get; set; }

        public Vector3 m_offset;
        public string m_dummyInfo;

        private float m_rotationYOffset;
        /// <summary>
        /// Reading the getter changes state: each read steps the offset 2 degrees in the current
        /// direction and flips the direction once past ±15. Values can therefore overshoot to about
        /// ±17; for example, 14 moving up reads 16 and then turns back to 14. The flag starts
        /// false, so the first read moves downward.
        /// </summary>
        public float RotationYOffset
        {
            get
            {
                if (m_positive)
                {
                    m_rotationYOffset += 2f;
                }
                else
                {
                    m_rotationYOffset -= 2f;
                }

                if (m_rotationYOffset > 15f)
                {
                    m_positive = false;
                }
                else if (m_rotationYOffset < -15f)
                {
                    m_positive = true;
                }

                return m_rotationYOffset;
            }
            set
            {
                m_rotationYOffset = value;
            }
        }

        private bool m_positive;
    }

    public class CreatureAvatarScript : MonoBehaviour
    {
        public CreatureAvataInfo[] m_avatarInfos;
        private string m_stateName;

        public void Create()
        {   
            foreach(var c in m_avatarInfos)
            {
                // Each instance is created without a parent, and its prefab must carry an
                // Animator; CullCompletely stops animating the avatar when it is not visible.
                c.Instance = Instantiate<GameObject>(c.m_avatar);

                var animator = c.Instance.GetComponent<Animator>();
                animator.cullingMode = AnimatorCullingMode.CullCompletely;
                c.Animator = animator;

                // A random start in [-15, 15] puts each avatar's sway out of phase with the
                // others.
                c.RotationYOffset = UnityEngine.Random.Range(-15f, 15f);
            }
        }

        private bool HasDelay(string stateName)
        {
            if (stateName == "stand")
            {
                return false;
            }

            if (stateName == "run")
            {
                return false;
            }

            if (stateName == "walk")
            {
                return false;
            }

            return true;
        }

        public void PlayAnimation(string stateName, bool crossfade, float crossfadeTime)
        {
            m_stateName = stateName;
            foreach (var c in m_avatarInfos)
            {
                if (HasDelay(stateName))
                {
                    // Each avatar gets its own delay of 0 to 0.3 seconds and then starts at
                    // normalized time 0; the coroutine runs on this component.
                    float delay = UnityEngine.Random.Range(0f, 0.3f);
                    StartCoroutine(PlayAnimation(stateName, crossfade, crossfadeTime, c, delay, 0f));
                }
                else
                {
                    // Locomotion states start immediately, 20% to 50% into the state.
                    float normalizedTime = UnityEngine.Random.Range(0.2f, 0.5f);
                    PlayAnimation(stateName, crossfade, crossfadeTime, c, normalizedTime);
                }
            }
        }

        private IEnumerator PlayAnimation(string stateName, bool crossfade, float crossfadeTime, CreatureAvataInfo creatureAvataInfo, float delay, float normalizedTime)
        {
            yield return new WaitForSeconds(delay);
            PlayAnimation(stateName, crossfade, crossfadeTime, creatureAvataInfo, normalizedTime);
        }

        private static void PlayAnimation(string stateName, bool crossfade, float crossfadeTime, CreatureAvataInfo creatureAvataInfo, float normalizedTime)
        {
            if (crossfade)
            {
                creatureAvataInfo.Animator.CrossFade(stateName, crossfadeTime, 0, normalizedTime);
            }
            else
            {
                creatureAvataInfo.Animator.Play(stateName, 0, normalizedTime);
            }
        }

        /// <summary>
        /// Destroys the spawned instances but keeps the references in the info objects.
        /// </summary>
        public void Dispose()
        {
            foreach (var avatarInfo in m_avatarInfos)
            {
                Destroy(avatarInfo.Instance);
            }
        }

        public void Process(Transform parentTransform)
        {
            foreach (var avatarInfo in m_avatarInfos)
            {
                avatarInfo.Instance.transform.position = parentTransform.position + avatarInfo.m_offset;

                // Only the parent's yaw is copied; pitch and roll are dropped.
                float yaw = parentTransform.rotation.eulerAngles.y;
                if (m_stateName == "run")
                {
                    yaw += avatarInfo.RotationYOffset;
                }

                avatarInfo.Instance.transform.rotation = Quaternion.Euler(0f, yaw, 0f);
            }
        }
    }
}
