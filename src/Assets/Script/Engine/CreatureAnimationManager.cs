/*
 * Drives a creature's main Animator in step with every other Animator under the same object, plus
 * optional motion-effect, motion-sound, avatar and orb scripts. A single PlayAnimation call starts
 * the state on all of them and fires effects and sounds only when the state actually restarts.
 * Update must run every frame: it counts down pauses, accumulates the elapsed time that Cancelable
 * reads, and writes the effective speed to the animators, effects and sounds. That speed is the
 * rate times AnimationSpeed, or zero while paused or stopped. The state queries read the
 * destination state during a transition and compare it against the last requested name.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Script.Engine
{

    internal class CreatureAnimationManager
    {
        private readonly Animator m_animator;
        private Animator[] m_subAnimators;
        private MotionEffectScript m_motionEffectScript = null;
        private MotionSoundScript m_motionSoundScript = null;
        /// <summary>
        /// Constant multiplier applied to every speed written to the animators, effects and sounds.
        /// </summary>
        private readonly float m_animationSpeedRate;
        private readonly CreatureAvatarScript m_creatueAvatarScript;
        private ArchmageOrbScript m_archmageOrbScript;
        /// <summary>
        /// Incremented by every PlayAnimation and StopAnimation, so a value captured earlier
        /// differs once another play or stop has happened.
        /// </summary>
        private int m_animationID = 0;

        private string m_currentAnimationName = null;
        private bool m_animationPaused = false;
        private bool m_animationStop = false;
        private float m_animationPauseTime = 0f;
        /// <summary>
        /// Seconds of unpaused play after which Cancelable turns true; it is reset by each
        /// PlayAnimation.
        /// </summary>
        private float m_cancelableAfter;
        private float m_playElapsedTime;
        private readonly CreatureScript m_script;
        private bool m_nextCrossFadeOff = false;

        private float m_animationSpeed = 1f;

        /// <summary>
        /// Requires an Animator on the creature's own object. ReplaceAnimatorRelatives runs before
        /// the speed rate is stored, but it does not read that rate.
        /// </summary>
        public CreatureAnimationManager(CreatureScript script, RuntimeAnimatorController animatorController, MotionEffectScript motionEffect, MotionSoundScript motionSound, float animationSpeedRate)
        {
            m_script = script;
            m_animator = script.gameObject.GetComponent<Animator>();
            ReplaceAnimatorRelatives(animatorController, motionEffect, motionSound);

            m_animationSpeedRate = animationSpeedRate;
            m_creatueAvatarScript = script.GetComponent<CreatureAvatarScript>();

            m_archmageOrbScript = script.ArchmageOrbScript;

            ExtractSubAnimators(script);
        }

        public void Init()
        {
            if(m_creatueAvatarScript != null)
            {
                m_creatueAvatarScript.Create();
            }

            if (m_archmageOrbScript != null)
            {
                m_archmageOrbScript.SetOwner(m_script);
            }
        }

        /// <summary>
        /// GetComponentsInChildren also returns the main animator, so it is excluded by reference;
        /// m_subAnimators stays null when no other animator exists.
        /// </summary>
        private void ExtractSubAnimators(CreatureScript script)
        {
            var animators = script.gameObject.GetComponentsInChildren<Animator>();
            if (animators.Length == 0)
            {
                return;
            }

            var subAnimators = new List<Animator>();
            for (int i = 0; i < animators.Length; i++)
            {
                Animator animator = animators[i];
                if (ReferenceEquals(animator, m_animator))
                {
                    continue;
                }

                subAnimators.Add(animator);
            }

            if (subAnimators.Count == 0)
            {
                return;
            }

            m_subAnimators = subAnimators.ToArray();
        }

        private void PlaySubAnimation(string animationName)
        {
            if(m_subAnimators == null)
            {
                return;
            }

            for(int i = 0; i<m_subAnimators.Length; ++i)
            {
                m_subAnimators[i].Play(animationName);
            }
        }

        private void SetSubAnimationSpeed(float speed)
        {
            if (m_subAnimators == null)
            {
                return;
            }

            for (int i = 0; i < m_subAnimators.Length; ++i)
            {
                m_subAnimators[i].speed = speed;
            }
        }

        public void ShowEternalEffect()
        {
            if(m_motionEffectScript != null)
            {
                m_motionEffectScript.ShowEternalEffect();
            }
        }

        public void ShowExtraEternalEffect()
        {
            if (m_motionEffectScript != null)
            {
                m_motionEffectScript.ShowExtraEternalEffect();
            }
        }

        /// <summary>
        /// A state restarts when the name differs from the last request or when the current state
        /// does not loop. Requesting the same looping state again only resets the cancel timer and
        /// any pause.
        /// </summary>
        public void PlayAnimation(string animationName, bool crossfade, float cancelableAfter, bool playMotionEffect, float normalizedTime,bool forceUpdateAnimator)
        {
            if(Engine.Instance.IsDebugMode)
            {
            }

            // The ID advances even when nothing is replayed.
            m_animationID++;
            // Clearing the pause writes the bare rate as speed, ignoring AnimationSpeed until the
            // next Update.
            CancelPauseAnimation();
            m_cancelableAfter = cancelableAfter;
            m_playElapsedTime = 0f;

            // CrossFadeOffOnce affects exactly one call, then resets.
            if(m_nextCrossFadeOff)
            {
                crossfade = false;
                m_nextCrossFadeOff = false;
            }

            bool isDiffName = m_currentAnimationName != animationName;
            bool needPlay = isDiffName || !IsLoop;
            if (needPlay)
            {
                bool isAnimatorStateNameDiffer = true;
                // While mid-transition, a current state that already has the requested name blocks
                // the crossfade, and a hard Play is used instead.
                if (m_animator.IsInTransition(0))
                {
                    var currentStateInfo = m_animator.GetCurrentAnimatorStateInfo(0);
                    if (currentStateInfo.IsName(animationName))
                    {
                        isAnimatorStateNameDiffer = false;
                    }
                }

                if (crossfade && isDiffName && isAnimatorStateNameDiffer)
                {
                    // Passed to Animator.CrossFade as its normalized transition duration: 0.1, or
                    // 0.3 when entering "stand".
                    float crossfadeTime = 0.1f;
                    if(animationName == "stand")
                        crossfadeTime = 0.3f;

                    m_animator.CrossFade(animationName, crossfadeTime, 0, normalizedTime);

                    if (m_creatueAvatarScript != null)
                    {
                        m_creatueAvatarScript.PlayAnimation(animationName, true, crossfadeTime);
                    }

                    if (m_archmageOrbScript != null)
                    {
                        m_archmageOrbScript.OnPlayAnimation(animationName);
                    }
                }
                else
                {
                    m_animator.Play(animationName, 0, normalizedTime);

                    if (m_creatueAvatarScript != null)
                    {
                        m_creatueAvatarScript.PlayAnimation(animationName, false, 0f);
                    }

                    if (m_archmageOrbScript != null)
                    {
                        m_archmageOrbScript.OnPlayAnimation(animationName);
                    }
                }

                // Sub-animators always start with a plain Play at their default time, with no
                // crossfade and no normalizedTime.
                PlaySubAnimation(animationName);

                // The tiny animator step makes the state info report the requested state before
                // the next frame, so IsLoop and the other queries see it.
                AnimationUpdateEpsilon();
            }

            // Effects and sounds fire only when the state was actually restarted, so repeating a
            // looping state does not retrigger them.
            if(playMotionEffect && needPlay)
            {
                PlayMotionEffect(animationName);
                PlayMotionSound(animationName);
            }

            // Recorded even when nothing was replayed; every name-based query compares against
            // this value.
            m_currentAnimationName = animationName;
        }

        /// <summary>
        /// During a transition this reads the destination state's loop flag.
        /// </summary>
        public bool IsLoop
        {
            get
            {
                var animatorStateInfo = GetCurrentAnimatorStateInfo();
                return animatorStateInfo.loop;
            }
        }

        private void CancelPauseAnimation()
        {
            m_animationPaused = false;
            m_animator.speed = m_animationSpeedRate * 1f;
            SetSubAnimationSpeed(m_animationSpeedRate * 1f);
        }

        private void PlayMotionSound(string animationName)
        {
            if (m_motionSoundScript != null)
            {
                m_motionSoundScript.Play(animationName);
            }
        }

        private void PlayMotionEffect(string animationName)
        {
            if (m_motionEffectScript != null)
            {
                m_motionEffectScript.Play(animationName);
            }
        }

        public void ClearMotionEffect()
        {
            if (m_motionEffectScript != null)
            {
                m_motionEffectScript.Clear(true);
            }
        }
        
        public void ClearMotionSound()
        {
            if (m_motionSoundScript != null)
            {
                m_motionSoundScript.StopPreviewsAudioHandles();
            }
        }

        /// <summary>
        /// A call made while already paused is ignored, so it neither extends nor shortens the
        /// running pause; Update counts the time down with engine delta time.
        /// </summary>
        public void PauseAnimation(float time)
        {
            if(m_animationPaused)
            {
                return;
            }
            m_animationPaused = true;
            m_animationPauseTime = time;
        }

        /// <summary>
        /// Unlike a pause, a stop holds speed at zero until ResumeAnimation. Elapsed play time
        /// keeps accumulating while stopped, because Update only skips it while paused.
        /// </summary>
        public void StopAnimation()
        {
            m_animationID++;
            m_animationStop = true;
        }

        public void ResumeAnimation()
        {
            m_animationStop = false;
        }

        /// <summary>
        /// Reports the destination state while a transition is in progress.
        /// </summary>
        private AnimatorStateInfo GetCurrentAnimatorStateInfo()
        {
            if (m_animator.IsInTransition(0))
            {
                return m_animator.GetNextAnimatorStateInfo(0);
            }
            else
            {
                return m_animator.GetCurrentAnimatorStateInfo(0);
            }
        }

        public bool IsAnimationOver
        {
            get
            {
                AnimatorStateInfo stateInfo = GetCurrentAnimatorStateInfo();
                // False while the reported state has another name. For a looping state
                // normalizedTime keeps growing past 1, so this turns true after the first cycle.
                return stateInfo.IsName(m_currentAnimationName) && stateInfo.normalizedTime >= 1f;
            }
        }

        public bool Cancelable
        {
            get
            {
                // A zero or negative threshold means never cancelable; with a threshold of 0.5,
                // the first Update that brings elapsed time to 0.6 makes it true.
                if (m_cancelableAfter <= 0f)
                {
                    return false;
                }

                return m_playElapsedTime >= m_cancelableAfter;
            }
        }

        public float CurrentUnscaledAnimationTime
        {
            get
            {
                // For example, normalized time 0.5 on a state of length 2 gives 1, and an animator
                // speed of 1.5 turns that into 1.5.
                return CurrentAnimationTime * m_animator.speed;
            }
        }
        public float CurrentAnimationTime
        {
            get
            {
                AnimatorStateInfo info = GetCurrentAnimatorStateInfo();
                return CurrentAnimationNormalizedTime * info.length;
            }
        }

        public float CurrentAnimationNormalizedTime
        {
            get
            {
                AnimatorStateInfo info = GetCurrentAnimatorStateInfo();
                // Returns 0 whenever the reported state is not the requested one, which also
                // zeroes CurrentAnimationTime.
                if (info.IsName(m_currentAnimationName) == false) {
                    return 0f;
                }

                return info.normalizedTime;
            }
        }

        public int AnimationID
        {
            get
            {
                return m_animationID;
            }
        }

        public float CurrentUnscaledAnimationLength
        {
            get
            {
                float length = CurrentAnimationLength;
                // The -1 sentinel for a name mismatch passes through unscaled.
                if (length < 0f)
                {
                    return -1f;
                }

                return length * m_animator.speed;
            }
        }
        public float CurrentAnimationLength
        {
            get
            {
                AnimatorStateInfo info = GetCurrentAnimatorStateInfo();
                if (info.IsName(m_currentAnimationName))
                {
                    return info.length;
                }

                return -1f;
            }
        }

        public float AnimationSpeed
        {
            get
            {
                // Reads as 0 while paused or stopped, but the stored value survives; a new value
                // reaches the animators at the next Update.
                if (m_animationPaused)
                {
                    return 0;
                }
                if (m_animationStop)
                {
                    return 0;
                }
                return m_animationSpeed;
            }
            set
            {
                m_animationSpeed = value;
            }
        }

        public string CurrentAnimationName
        {
            get
            {
                return m_currentAnimationName;
            }
        }

        public bool IsAnimationName
        {
            get
            {
                return GetCurrentAnimatorStateInfo().IsName(m_currentAnimationName);
            }
        }

        /// <summary>
        /// Speed actually last written to the animator, which can differ from AnimationSpeed.
        /// </summary>
        public float AnimaorSpeed
        {
            get
            {
                return this.m_animator.speed;
            }
        }

        public void Update()
        {
            if (m_animationPaused)
            {
                // Time spent paused does not count toward Cancelable.
                m_animationPauseTime -= Engine.Instance.DeltaTime;
                if (m_animationPauseTime <= 0)
                {
                    m_animationPaused = false;
                }
            }
            else
            {
                m_playElapsedTime += Engine.Instance.DeltaTime;
            }

            float soundSpeed;
            // Zero is rewritten every frame, so an outside speed change cannot revive a paused or
            // stopped animator.
            if (m_animationPaused || m_animationStop)
            {
                soundSpeed = 0f;
                m_animator.speed = 0;
                SetSubAnimationSpeed(0f);
            }
            else
            {
                // Effects and sounds receive the same product as the animators, so all of them
                // stay in step.
                soundSpeed = m_animationSpeedRate * m_animationSpeed;
                m_animator.speed = m_animationSpeedRate * m_animationSpeed;
                SetSubAnimationSpeed(m_animationSpeedRate * m_animationSpeed);
            }

            if(m_motionEffectScript != null)
            {
                m_motionEffectScript.UpdateEffectPlaySpeed(soundSpeed);
            }

            if(m_motionSoundScript != null)
            {
                m_motionSoundScript.UpdateSoundPlaySpeed(soundSpeed);
            }

            if(m_creatueAvatarScript != null)
            {
                // Avatars re-sync to the creature's transform every frame.
                m_creatueAvatarScript.Process(m_script.transform);
            }
        }

        public void PlayBloodEffect(CreatureScript attacker, int attackerClassID, Vector3? attackerPosition, float height)
        {
            if(m_motionEffectScript != null)
            {
                m_motionEffectScript.PlayBlood(attacker, attackerClassID, attackerPosition, height);
            }
        }

        public void PlayRootMotion()
        {
            m_animator.applyRootMotion = true;
        }

        public void StopRootMotion()
        {
            m_animator.applyRootMotion = false;
        }

        public void CrossFadeOffOnce()
        {
            m_nextCrossFadeOff = true;
        }

        public void Dispose()
        {
            if(m_creatueAvatarScript != null)
            {
                m_creatueAvatarScript.Dispose();
            }
        }

        public void AnimationUpdateEpsilon()
        {
            // A near-zero step applies pending Play or CrossFade requests without visibly
            // advancing time.
            m_animator.Update(0.00001f);
        }

        /// <summary>
        /// A null argument leaves the existing value in place, so callers can replace only some of
        /// the three.
        /// </summary>
        public void ReplaceAnimatorRelatives(RuntimeAnimatorController animatorController, MotionEffectScript motionEffect, MotionSoundScript motionSound)
        {
            if (animatorController != null)
            {
                m_animator.runtimeAnimatorController = animatorController;
            }

            if (motionEffect != null)
            {
                m_motionEffectScript = motionEffect;
            }

            if (motionSound != null)
            {
                m_motionSoundScript = motionSound;
            }
        }

        public bool HasAnimation(string animationName)
        {
            // Checks only layer 0, looking the state up by the hash of its name.
            return m_animator.HasState(0, Animator.StringToHash(animationName));
        }
    }
}
