/*
 * Drops damage zones around the player in randomized bursts while active. "activate" picks how
 * many drops the burst has. Update counts engine time and places each drop at a random point
 * within m_range of the player, spawning the effect at once and the damage zone after
 * m_impactTime. Between drops it waits a random group time. After the last drop it either starts a
 * new burst after a random pause, when m_repeat is set, or deactivates. "deactivate" only changes
 * the state, so damage zones already waiting on a delay still appear.
 */
using System.Collections;
using Assets.Script.Engine;
using UnityEngine;
using Engine = Assets.Script.Engine;

public class TrapToMeEventReceiver : AbstractTriggerEventReceiver
{
    private const string ActivateEventName = "activate";
    private const string DeActivateEventName = "deactivate";

    public DamageZone m_damageZone;
    public GameObject m_effectPrefab;

    public float m_range = 1f;

    [Tooltip("데미지존 발생되기까지 딜레이")]
    public float m_impactTime;

    /// <summary>
    /// Inclusive bounds on drops per burst; 1 and 2, for example, give one or two drops.
    /// </summary>
    public int m_groupCountMin = 1;
    public int m_groupCountMax = 2;

    /// <summary>
    /// Seconds between drops within a burst, picked anew after each drop.
    /// </summary>
    public float m_groupTimeMin = 1f;
    public float m_groupTimeMax = 2f;

    public bool m_repeat = true;

    [When("m_repeat", true)]
    public float m_nextGroupDelayTimeMin = 3f;

    [When("m_repeat", true)]
    public float m_nextGroupDelayTimeMax = 5f;

    private State m_state = State.DeActivated;

    /// <summary>
    /// Time since the last drop or since the pause began; it is reset on every transition.
    /// </summary>
    private float m_elapsedTime;

    private int m_remainGroupCount;
    private float m_groupTime;
    private float m_nextGroupDelayTime;

    protected override void AwakeImpl()
    {
    }

    public override void TriggerActivate(Engine.CreatureScript activator, GameObject trigger, int eventIndex)
    {
        if (EventNames[eventIndex] == ActivateEventName)
        {
            Activate();
        }
        else if (EventNames[eventIndex] == DeActivateEventName)
        {
            DeActivate();
        }
    }

    private void Activate()
    {
        m_state = State.Activated;
        // The integer Random.Range excludes its maximum, hence the +1.
        m_remainGroupCount = Random.Range(m_groupCountMin, m_groupCountMax + 1);
        // A zero group time makes the first drop happen on the first Update after activation.
        m_groupTime = 0;
        m_elapsedTime = 0;
    }

    private void WaitNextGroup()
    {
        m_state = State.WaitNextGroup;
        // The float Random.Range includes both ends.
        m_nextGroupDelayTime = Random.Range(m_nextGroupDelayTimeMin, m_nextGroupDelayTimeMax);
        m_elapsedTime = 0;
    }

    private void DeActivate()
    {
        m_state = State.DeActivated;
    }

    public void Update()
    {
        if (m_state == State.DeActivated) return;

        m_elapsedTime += Engine.Engine.Instance.DeltaTime;

        switch (m_state)
        {
            case State.Activated:
                UpdateActivate();
                break;

            case State.WaitNextGroup:
                UpdateWaitNextGroup();
                break;
        }
    }

    private void UpdateActivate()
    {
        if (m_elapsedTime < m_groupTime) return;

        m_elapsedTime = 0;

        if (m_remainGroupCount > 0)
        {
            --m_remainGroupCount;

            // The position is fixed at the moment of the drop, so the delayed damage zone appears
            // there even if the player has moved.
            Vector3 pos = GetPosition();

            if (m_effectPrefab != null)
            {
                GameObjectPool.Instantiate(m_effectPrefab, pos, Quaternion.identity, true);
            }

            StartCoroutine(CreateDamageZoneDelayed(m_impactTime, pos));
        }

        // For example, with a count of 2, the first Update drops one zone and picks a gap. After
        // the gap the second drops, the count reaches 0 and the burst ends.
        if (m_remainGroupCount > 0)
        {
            m_groupTime = Random.Range(m_groupTimeMin, m_groupTimeMax);
        }
        else
        {
            if (m_repeat)
            {
                WaitNextGroup();
            }
            else
            {
                DeActivate();
            }
        }
    }

    private void UpdateWaitNextGroup()
    {
        if (m_elapsedTime < m_nextGroupDelayTime) return;

        m_elapsedTime = 0;

        // WaitNextGroup is entered only when m_repeat is set, so the else branch matters only if
        // m_repeat is cleared during the pause.
        if (m_repeat)
        {
            Activate();
        }
        else
        {
            DeActivate();
        }
    }

    private IEnumerator CreateDamageZoneDelayed(float delay, Vector3 pos)
    {
        // Without a damage-zone prefab, only the effect appears.
        if (m_damageZone == null)
            yield break;

        yield return new WaitForSeconds(delay);
        DamageZone damageZoneInstance = (DamageZone) Instantiate(m_damageZone, pos, Quaternion.identity);
    }

    private Vector3 GetPosition()
    {
        // The direction is random in the horizontal plane, found by rotating forward about Y, and
        // the distance is drawn uniformly from 0 to m_range.
        float angleDegree = Random.Range(0, 360f);
        float distance = Random.Range(0, m_range);

        Quaternion rot = Quaternion.Euler(0, angleDegree, 0);
        Vector3 rotated_pos = rot * Vector3.forward;
        return rotated_pos * distance + Engine.Engine.Instance.Player.Position;
    }

    protected override string[] GetEventNames()
    {
        return new[] { ActivateEventName, DeActivateEventName };
    }

    private enum State
    {
        DeActivated,
        WaitNextGroup,
        Activated,
    }
}
