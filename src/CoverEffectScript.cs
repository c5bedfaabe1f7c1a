/*
 * Applies a cover material to a linked creature for a limited time, with fade-in and fade-out.
 * Link only records the creature. Update advances time by the creature's animation speed, attaches
 * the material through the creature once the delay passes, and sends the product of the fade-in
 * and fade-out alpha to the returned handle whenever it changes. When the lifetime runs out,
 * Unlink destroys the handle and the object can go back to the pool.
 */
using UnityEngine;
using Assets.Script.Engine;

public class CoverEffectScript : AbstractEffectLinkScript
{
    public float m_delay;
    public float m_lifeTime;    //! 0: infinite
    public float m_fadeInTime;
    public float m_fadeOutTime;
    public Material m_coverMaterial;
    public int m_coverPriority;
    public bool m_cutOff;
    public bool m_selfDestroy;
    public bool m_hasCoverTarget;
    [When("m_hasCoverTarget", true)]
    public int m_coverTargetIndex;
    CreatureScript m_creature;
    ICoverMaterialHandle m_coverHandle;

    float m_elapsedTime = 0;
    bool m_linked = false;
    float m_prevAlpha = -1;

    public override void Link(Transform thisTransformOwner, Transform otherTransformOwner)
    {
        m_linked = false;
        m_elapsedTime = 0;

        CreatureScript c = thisTransformOwner.gameObject.GetComponent<CreatureScript>();

        if (Util.IsNull(c))
        {
            return;
        }

        m_linked = true;

        m_creature = c;
    }

    public override void Unlink()
    {
        m_linked = false;
        OnDisable();
    }

    void OnDisable()
    {
        if (m_coverHandle == null)
        {
            return;
        }

        m_coverHandle.Destroy();
        m_coverHandle = null;
    }

    float GetFadeAlpha()
    {
        float result = GetFadeInAlpha() * GetFadeOutAlpha();
        return result;
    }

    float GetFadeInAlpha()
    {
        if (m_fadeInTime <= 0)
        {
            return 1;
        }

        // Fade-in counts from the end of the delay: with delay 1, fade-in 0.5 and elapsed 1.25,
        // alpha is 0.5.
        float fadeInElapsedTime = m_elapsedTime - m_delay;
        float result = Mathf.Clamp01(fadeInElapsedTime/m_fadeInTime);
        return result;
    }

    float GetFadeOutAlpha()
    {
        if (m_lifeTime <= 0)
        {
            return 1;
        }

        if (m_fadeOutTime <= 0)
        {
            return 1;
        }

        // Fade-out counts back from the lifetime: with lifetime 4, fade-out 1 and elapsed 3.5,
        // alpha is 0.5.
        float fadeOutLeftTime = m_lifeTime - m_elapsedTime;
        float result = Mathf.Clamp01(fadeOutLeftTime / m_fadeOutTime);
        return result;
    }

    void Update()
    {
        if (Util.IsNull(m_creature))
        {
            return;
        }

        if (!m_linked)
        {
            return;
        }

        m_elapsedTime += Engine.Instance.DeltaTime * m_creature.AnimationSpeed;

        if (m_lifeTime > 0 && m_elapsedTime > m_lifeTime)
        {
            Unlink();

            if (m_selfDestroy)
            {
                GameObjectPool.Destroy(gameObject);
            }

            return;
        }

        if (m_elapsedTime >= m_delay && m_coverHandle == null)
        {
            m_coverHandle = m_creature.AttachCoverMaterial(m_coverMaterial, m_coverPriority, m_hasCoverTarget, m_coverTargetIndex);
            // -1 lies outside the 0 to 1 alpha range, so the first alpha after attaching is always
            // sent.
            m_prevAlpha = -1;
        }

        if (m_coverHandle != null)
        {
            float a = GetFadeAlpha();
            if (m_prevAlpha != a)
            {
                m_coverHandle.SetAlpha(a, m_cutOff);

                m_prevAlpha = a;
            }
        }
    }
}
