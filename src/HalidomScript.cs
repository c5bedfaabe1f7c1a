/*
 * Switches an object between active and inactive states. It plays the "stand" or "disable" action
 * on an attached CreatureScript and creates or releases an effect. The effect handle is ticked
 * every frame and released when the object is destroyed.
 */
using Assets.Script.Common;
using UnityEngine;

public class HalidomScript : MonoBehaviour
{
    public bool m_isActivatedEffect;

    [When("m_isActivatedEffect", true)]
    public Vector3 m_activatedEffectOffset;

    private Assets.Script.Engine.CreatureScript m_creature;

    private bool m_activated;

    private readonly ManualEffectHandle m_effectHandle = new ManualEffectHandle();

    private void Awake()
    {
        // The CreatureScript may be absent, and the Activate and DeActivate methods then only
        // toggle the flag and the effect.
        m_creature = GetComponent<Assets.Script.Engine.CreatureScript>();

        // Every instance starts inactive, so the "disable" action plays as soon as the object
        // wakes.
        DeActivate();
    }

    private void OnDestroy()
    {
        ReleaseActivatedEffect();
    }

    private void Update()
    {
        m_effectHandle.Update();
    }

    public void Activate()
    {
        m_activated = true;

        if (m_creature != null)
            m_creature.Acting("stand");

        CreateActivatedEffect();
    }

    public void DeActivate()
    {
        m_activated = false;

        if (m_creature != null)
            m_creature.Acting("disable");

        ReleaseActivatedEffect();
    }

    public bool IsActivated { get { return m_activated; } }

    private void CreateActivatedEffect()
    {
        // Releasing first keeps at most one effect alive through this handle when Activate is
        // called repeatedly.
        ReleaseActivatedEffect();

        if (!m_isActivatedEffect)
            return;

        var hallOfFameInfo = Assets.Script.Engine.Engine.Instance.EventInfoManager.GetActivatedHallOfFameInfo();

        // Without an activated hall of fame entry, no effect is shown even though the object still
        // counts as activated.
        if (hallOfFameInfo == null)
            return;

        // The offset is added in world space, so the object's rotation does not turn it.
        m_effectHandle.Create(hallOfFameInfo.Ui_Effect, transform.position + m_activatedEffectOffset);
    }

    private void ReleaseActivatedEffect()
    {
        m_effectHandle.Release();
    }
}
