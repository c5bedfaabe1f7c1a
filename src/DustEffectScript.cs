/*
 * Drives a dust shader effect on the renderers under the linked owner. Link gathers their
 * materials. On each frame until the lifetime ends, Apply lerps the dust factor from the start
 * value to the end value. It switches the TO_DUST_ON keyword and dust texture on when the factor
 * turns positive, off when the factor reaches zero, and writes the factor while it is positive.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Script.Engine;

public class DustEffectScript : AbstractEffectLinkScript
{
    public float m_lifeTime;
    public float m_startDustFactor;
    public float m_endDustFactor;

    bool m_linked;

    List<Material> m_materials;

    float m_elapsedTime;

    float m_prevDustFactor;

    public override void Link(Transform thisTransformOwner, Transform otherTransformOwner)
    {
        m_linked = false;

        m_materials = new List<Material>();

        GameObject owner = thisTransformOwner.gameObject;

        //! prepare an material for special effect of particle
        Renderer[] renders = owner.GetComponentsInChildren<Renderer>();
        if (renders == null || renders.Length == 0)
        {
            return;
        }

        foreach (Renderer r in renders)
        {
            m_materials.Add(r.material);
        }

        m_linked = true;
        m_elapsedTime = 0;

        // float.MinValue marks that no factor has been applied yet, which IsFirstHit reads as a
        // negative value.
        m_prevDustFactor = float.MinValue;
    }

    public override void Unlink()
    {
        m_linked = false;
    }

    void Update()
    {
        if (!m_linked)
        {
            return;
        }

        // Apply adds time before clamping, so the frame that crosses the lifetime still writes the
        // end factor, and later frames stop.
        if (m_elapsedTime > m_lifeTime)
        {
            return;
        }

        Apply();
    }

    bool IsFirstHit
    {
        get
        {
            return m_prevDustFactor < 0;
        }
    }

    void Apply()
    {
        m_elapsedTime += Engine.Instance.DeltaTime;

        // For example, lifetime 2, start 0, end 1 and elapsed 0.5 give t 0.25 and a factor of
        // 0.25.
        float tLifeTime = Mathf.Clamp01(m_elapsedTime / m_lifeTime);

        //! fade out graph
        float dustFactor = Mathf.Lerp(m_startDustFactor, m_endDustFactor, tLifeTime);

        bool firstHitWithFactor = (IsFirstHit || m_prevDustFactor == 0) && dustFactor > 0;
        bool firstEndWithoutFactor = (IsFirstHit || m_prevDustFactor > 0) && dustFactor == 0;
        bool updateFactor = dustFactor > 0;

        foreach (Material m in m_materials)
        {
            if (m == null)
            {
                continue;
            }

            if (firstHitWithFactor)
            {
                m.EnableKeyword("TO_DUST_ON");
                m.SetTexture(ShaderProperties.DustTexProperty, Engine.Instance.DataManager.m_dustTexture);
            }
            else if (firstEndWithoutFactor)
            {
                m.DisableKeyword("TO_DUST_ON");
                m.SetTexture(ShaderProperties.DustTexProperty, null);
            }

            //! factor
            if (updateFactor && m.HasProperty(ShaderProperties.DustProgressProperty))
            {
                m.SetFloat(ShaderProperties.DustProgressProperty, dustFactor);
            }
        }

        m_prevDustFactor = dustFactor;
    }
}
