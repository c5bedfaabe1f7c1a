/*
 * Plays a barrier's visual effect and its removal: enabling plays a start sound, and once
 * Disappear is called each Update plays the removal sound once, either sinks the object or swaps
 * in a separate removal effect, and returns the object to GameObjectPool after m_disappearTime
 * seconds. BarrierScript calls Disappear when its barrier is disabled.
 */
using Assets.Script.Engine.Effect;
using UnityEngine;

namespace Assets.Script.Engine
{
    public class BarrierEffectScript : MonoBehaviour
    {
        #region Public Fields

        public string               m_audioID;
        public DisappearType        m_disappearType;
        /// <summary>
        /// Seconds counted from the Disappear call until the object goes back to the pool.
        /// </summary>
        public float                m_disappearTime;
        [When("m_disappearType", (int)DisappearType.Down)]
        public float                m_disappearSpeed;
        [When("m_disappearType", (int)DisappearType.DisappearEffect)]
        public GameObject           m_disappearEffect;
        [When("m_disappearType", (int)DisappearType.DisappearEffect)]
        public Vector3              m_offset;
        [When("m_disappearType", (int)DisappearType.DisappearEffect)]
        public string               m_dissapearAudioID;
       
        #endregion

        #region Private Fields

        private bool                m_disappear;
        private float               m_elapsedTime;
        private GameObject          m_disappearEffectInstance;
        private bool                m_audioPlayed;

        #endregion

        #region MonoBehaviour Methods

        private void Awake()
        {
        }
        private void OnEnable()
        {
            // Resets removal state on every enable, so a re-enabled instance starts with no
            // pending removal and a fresh timer.
            this.m_disappear = false;
            this.m_elapsedTime = 0;
            this.m_disappearEffectInstance = null;
            this.m_audioPlayed = false;
            EffectCreator.CreateStandAloneAudio(this.m_audioID, this.transform.position);
        }

        public void Disappear()
        {
            // Repeated calls have no further effect.
            if (this.m_disappear)
            {
                return;
            }
            this.m_disappear = true;
        }

        private void Update()
        {
            if (!this.m_disappear)
            {
                return;
            }
            if (!this.m_audioPlayed)
            {
                EffectCreator.CreateStandAloneAudio(this.m_dissapearAudioID, this.transform.position);
                this.m_audioPlayed = true;
            }
            switch (this.m_disappearType)
            {
                case DisappearType.Down:
                    this.ProcessDownDisappear();
                    break;
                case DisappearType.DisappearEffect:
                    this.ProcessEffectDisappear();
                    break;
            }
            // Time only accumulates while disappearing; e.g. with m_disappearTime 1.5 the object
            // is pooled on the first frame the total exceeds 1.5 s.
            this.m_elapsedTime += Engine.Instance.DeltaTime;
            if (this.m_elapsedTime > this.m_disappearTime)
            {
                GameObjectPool.Destroy(this.gameObject);
            }
        }

        private void ProcessEffectDisappear()
        {
            // The removal effect is spawned once; afterwards only the timer keeps running.
            if (this.m_disappearEffectInstance != null)
            {
                return;
            }
            this.InstantiateDisappearEffect();
            this.DisposeBarrierEffect();
        }

        private void InstantiateDisappearEffect()
        {
            // The barrier's x scale carries over to the effect's width and particle emission:
            // scale 2 doubles each emission rate.
            float xScale = this.gameObject.transform.localScale.x;
            this.m_disappearEffectInstance = Instantiate(this.m_disappearEffect, this.transform.position + this.m_offset, this.transform.rotation) as GameObject;
            this.m_disappearEffectInstance.transform.localScale = new Vector3(xScale, 1.0f, 1.0f);

            var effects = this.m_disappearEffectInstance.GetComponentsInChildren<ParticleSystem>();
            if (effects != null)
            {
                foreach (var effect in effects)
                {
                    effect.emissionRate *= xScale;
                }
            }
        }

        private void DisposeBarrierEffect()
        {
            var effects = this.gameObject.GetComponentsInChildren<ParticleSystem>();
            // With no particle systems the object is destroyed outright; otherwise the systems are
            // stopped so live particles can finish, and the timer in Update does the final
            // pooling.
            if(effects == null || effects.Length == 0)
            {
                Destroy(this.gameObject);
            }
            else 
            {
                foreach (var effect in effects)
                {
                    effect.Stop();
                }
            }
        }

        private void ProcessDownDisappear()
        {
            // Sinks by m_disappearSpeed units per second: speed 2 over a 0.02 s frame moves 0.04
            // down.
            float moveVal = Engine.Instance.DeltaTime * this.m_disappearSpeed;
            Vector3 targetPosition = this.transform.position - new Vector3(0, moveVal, 0);
            this.transform.position = targetPosition;
        }

        public enum DisappearType
        {
            Down,
            DisappearEffect
        }
        #endregion
    }
}
