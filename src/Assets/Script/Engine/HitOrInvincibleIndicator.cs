/*
 * Tints a target's renderers through a shader damage property, either as a short hit flash or as a
 * lasting invincibility tint. Update must be called every frame: it first counts down any timed
 * flash and clears the tint when the countdown ends, then starts or stops the invincibility tint
 * when the requested state changes. TurnOn and TurnOff share m_turnOnIndicatorTime, where a
 * positive value is the seconds left and -1 means no countdown.
 */
using UnityEngine;

namespace Assets.Script.Engine
{
    public class HitOrInvincibleIndicator
    {
        /// <summary>
        /// Marks the tint as having no countdown; UpdateTurnOffIndicator only counts down positive
        /// values, so this value is never reached by ticking.
        /// </summary>
        private const float InfiniteIndicatorTime = -1.0f;

        private readonly GameObject m_target;

        private readonly bool m_onlyCreature;

        /// <summary>
        /// True while the invincibility tint is on, so the tint is started or stopped only when the
        /// requested state changes.
        /// </summary>
        private bool m_invincibleIndicating;

        private float m_turnOnIndicatorTime = InfiniteIndicatorTime;

        public HitOrInvincibleIndicator(GameObject target, bool onlyCreature = true)
        {
            m_target = target;

            m_onlyCreature = onlyCreature;
        }

        public void Update(bool needToIndicateInvincible)
        {
            UpdateTurnOffIndicator();
            UpdateInvincibleIndicator(needToIndicateInvincible);
        }

        private void UpdateTurnOffIndicator()
        {
            // A flash of 0.15 s with DeltaTime 0.1 reaches 0.05 after one frame and -0.05 after
            // the next, which turns it off. The invincibility tint stores -1, so it is never
            // counted down here.
            if (m_turnOnIndicatorTime > 0.0f)
            {
                m_turnOnIndicatorTime -= Engine.Instance.DeltaTime;

                if (m_turnOnIndicatorTime <= 0.0f)
                {
                    TurnOff();
                }
            }
        }

        private void UpdateInvincibleIndicator(bool needToIndicateInvincible)
        {
            if (m_invincibleIndicating)
            {
                if (!needToIndicateInvincible)
                {
                    m_invincibleIndicating = false;
                    StopInvincibleMaterialEffect();
                }
            }
            else
            {
                if (needToIndicateInvincible)
                {
                    StartInvincibleMaterialEffect();
                    m_invincibleIndicating = true;
                }
            }
        }

        /// <summary>
        /// True when m_onlyCreature is set and the target is not on the "Creature" layer. If no
        /// such layer exists, NameToLayer returns -1 and every target is skipped.
        /// </summary>
        private bool IgnoreCreature()
        {
            if (m_onlyCreature)
            {
                if (m_target.layer != LayerMask.NameToLayer("Creature"))
                    return true;
            }

            return false;
        }

        private void StartInvincibleMaterialEffect()
        {
            if (IgnoreCreature())
                return;

            TurnOn(new Vector4(2.0f, 1.4f, 0.0f, 0.6f), InfiniteIndicatorTime);

            m_turnOnIndicatorTime = InfiniteIndicatorTime;
        }

        private void StopInvincibleMaterialEffect()
        {
            if (IgnoreCreature())
                return;

            TurnOff();
        }

        /// <summary>
        /// The alpha is 0.1 × thickness, doubled: thickness 1 gives 0.2, and a material with only
        /// the object property receives half of that, 0.1. A flash replaces whatever tint was set
        /// and starts a 0.15 s countdown.
        /// </summary>
        public void PlayDamageMaterialEffect(bool isMyTeam, bool critical, float thickness = 1)
        {
            if (IgnoreCreature())
                return;

            Vector4 color;

            if (isMyTeam)
                color = new Vector4(1.0f, 0.024f, 0.01f, 0.1f * thickness) * 2.0f;
            else
                color = new Vector4(1.0f, 0.84f, 0.41f, 0.1f * thickness) * 2.0f;

            TurnOn(color, 0.15f);
        }

        /// <summary>
        /// Clears the tint by the same path as ending invincibility but leaves
        /// m_invincibleIndicating unchanged, so a later Update with false runs the stop path again.
        /// </summary>
        public void Stop()
        {
            StopInvincibleMaterialEffect();
        }

        private void TurnOn(Vector4 color, float turnOnTime)
        {
            m_turnOnIndicatorTime = turnOnTime;

            // GetComponentsInChildren includes a Renderer on the target itself as well as on its
            // descendants.
            var renderers = m_target.transform.GetComponentsInChildren<Renderer>();

            foreach (var renderer in renderers)
            {
                // The damage property takes precedence. Materials that have only the object
                // property get the color at half strength, and materials with neither property are
                // left untouched.
                if (renderer.material.HasProperty(ShaderProperties.DamageValueProperty))
                {
                    renderer.material.EnableKeyword("DAMAGE_EFF_ON");
                    renderer.material.SetVector(ShaderProperties.DamageValueProperty, color);
                }
                else if (renderer.material.HasProperty(ShaderProperties.ObjectDamageValueProperty))
                {
                    renderer.material.EnableKeyword("DAMAGE_EFF_ON");
                    renderer.material.SetVector(ShaderProperties.ObjectDamageValueProperty, color * 0.5f);
                }
            }
        }

        private void TurnOff()
        {
            // Resetting to -1 first stops UpdateTurnOffIndicator from calling TurnOff again for an
            // expired flash.
            m_turnOnIndicatorTime = InfiniteIndicatorTime;

            var renderers = m_target.transform.GetComponentsInChildren<Renderer>();

            foreach (var renderer in renderers)
            {
                if (renderer.material.HasProperty(ShaderProperties.DamageValueProperty))
                {
                    renderer.material.DisableKeyword("DAMAGE_EFF_ON");
                    renderer.material.SetVector(ShaderProperties.DamageValueProperty, new Vector4(0, 0, 0, 0));
                }
                else if (renderer.material.HasProperty(ShaderProperties.ObjectDamageValueProperty))
                {
                    renderer.material.DisableKeyword("DAMAGE_EFF_ON");
                    renderer.material.SetVector(ShaderProperties.ObjectDamageValueProperty, new Vector4(0, 0, 0, 0));
                }
            }
        }
    }
}
