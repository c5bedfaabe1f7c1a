/*
 * Hides a linked creature with the configured hide state from m_startTime until m_endTime,
 * measured in time scaled by the creature's animation speed. The hide is applied once. Reaching
 * the end time, unlinking or disabling resets the creature to CreatureHide.None at effect
 * priority.
 */
using UnityEngine;
using Assets.Script.Engine;

public class CreatureHideScript : AbstractEffectLinkScript
{
    public CreatureHide m_hideState;
    public float m_startTime;
    public float m_endTime = 100;

    float m_elapsedTime = 0;

    CreatureScript m_creature;

    bool m_linked = false;
    bool m_hided = false;

    public override void Link(Transform thisTransformOwner, Transform otherTransformOwner)
    {
        m_elapsedTime = 0;

        m_linked = false;
        m_hided = false;

        CreatureScript c = thisTransformOwner.gameObject.GetComponent<CreatureScript>();

        if (Util.IsNull(c))
        {
            return;
        }

        m_creature = c;
        m_linked = true;

        // Checking right away means a start time of zero hides the creature during the Link call
        // itself.
        CheckHide();
    }

    public override void Unlink()
    {
        OnDisable();
    }

    void OnDisable()
    {
        if (!Util.IsNull(m_creature))
        {
            m_creature.Hide(CreatureHide.None, CreatureHidePriority.ByEffect);
            // Clearing the creature also stops Update, which returns early while it is null.
            m_creature = null;
        }

        m_linked = false;
        m_hided = false;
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

        if (m_elapsedTime >= m_endTime)
        {
            Unlink();
            return;
        }

        CheckHide();
    }

    void CheckHide()
    {
        if (!m_hided && m_elapsedTime >= m_startTime)
        {
            m_hided = true;
            m_creature.Hide(m_hideState, CreatureHidePriority.ByEffect);
        }
    }
}
