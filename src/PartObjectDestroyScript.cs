/*
 * Removes a detachable part of a creature once its HP rate drops to a threshold, optionally
 * spawning an effect and playing a guard-defeat reaction. Whether this instance can break at all
 * is decided once in Awake. After that, Update polls HP each frame until the part is gone.
 */
using Assets.Script.Engine;
using UnityEngine;

public class PartObjectDestroyScript : MonoBehaviour
{
    public GameObject m_partToDestory;

    public GameObject m_destroyEffect;

    public bool m_defeatMotion;

    /// <summary>
    /// Threshold compared with HpRate; 0.5, for example, breaks the part once HP is at or below
    /// half.
    /// </summary>
    [Range(0f, 1f)]
    public float m_hpRate = 0.5f;

    /// <summary>
    /// Passed to Util.RandomSuccess in Awake; if that roll fails, this instance never breaks the
    /// part.
    /// </summary>
    public int m_percent = 60;

    private bool m_enabled;

    private CreatureScript m_creature;

    private void Awake()
    {
        m_creature = gameObject.GetComponent<CreatureScript>();

        if (Util.RandomSuccess(m_percent))
            m_enabled = true;
    }

    private void Activate(CreatureScript activator)
    {
        if (m_partToDestory == null) return;

        if (m_destroyEffect != null) GameObjectPool.Instantiate(m_destroyEffect, m_partToDestory.transform.position, Quaternion.identity, false);
        Destroy(m_partToDestory);

        // The reaction is played on the creature itself, and only when this client controls it.
        if (m_defeatMotion && activator.IsUnderMyControl)
            activator.OnDealResult(activator.RotationY,
                DefeatType.GuardDefeat,
                GroggyType.None,
                false, null, 0, 0, false, 0, false, false);

        // Nulling the reference makes Update return early, so the break happens at most once.
        m_partToDestory = null;
    }

    private void Update()
    {
        if (m_partToDestory == null) return;
        if (!m_enabled) return;
        if (m_creature == null) return;

        if (m_creature.HpRate <= m_hpRate)
            Activate(m_creature);
    }

}
