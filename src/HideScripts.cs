/*
 * Components that switch off or remove effect objects when they finish. One deactivates when its
 * particles die, one after a countdown, and one when no child is active. Another returns the
 * object to the pool when no child is active, and the last makes the creature on the same object
 * die after a countdown.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Assets.Script.Engine;

/// <summary>
/// Empty base shared by the hiding components, adding no members.
/// </summary>
public abstract class HideScript : MonoBehaviour
{
}

/// <summary>
/// Works like AutoDestructShuriken's check, but deactivates the object instead of returning it to
/// the pool.
/// </summary>
[RequireComponent(typeof(ParticleSystem))]
public class AutoHideShuriken : HideScript
{
    const float WAIT_CHECK_TIME = 0.5f;

    void Start()
    {
        m_ps = GetComponent<ParticleSystem>();
    }

    void OnEnable()
    {
        StartCoroutine(CheckPSAlive());
    }

    private IEnumerator CheckPSAlive()
    {
        while (true)
        {
            yield return new WaitForSeconds(WAIT_CHECK_TIME);

            if (!m_ps.IsAlive(true))
            {
                gameObject.SetActive(false);
                yield break;
            }
        }
    }

    ParticleSystem m_ps;
}

public class TimerHide : HideScript
{
    public float Speed { get; set; }

    public TimerHide()
        : base()
    {
        // Speed scales the countdown; the default of 1 runs it at engine time and 2 runs it at
        // double rate.
        Speed = 1f;
    }
    
    bool m_disabled = false;
    public float m_timer = 1.0f;
    float m_remainTime = float.MaxValue;

    void Start()
    {
    }

    void OnEnable()
    {
        // A non-positive timer hides the object as soon as it is enabled.
        if (m_timer <= 0.0f)
        {
            gameObject.SetActive(false);
            m_disabled = true;
            return;
        }

        m_remainTime = m_timer;
        m_disabled = false;
    }

    void OnDisable()
    {
        // Resetting on disable means each new enable starts a fresh countdown.
        m_remainTime = m_timer;
        m_disabled = true;
    }

    void Update()
    {
        if (m_disabled)
        {
            return;
        }

        // With m_timer 1 and Speed 2 the object hides after half a second of engine time.
        m_remainTime -= Engine.Instance.DeltaTime * Speed;
        if (m_remainTime <= 0.0f)
        {
            gameObject.SetActive(false);
            m_disabled = true;
        }
    }
}

public class NoChildHide : HideScript
{
    void Update()
    {
        // With no children the object is switched off; otherwise any child whose own active flag
        // is set keeps it on.
        if (this.transform.childCount == 0)
        {
            gameObject.SetActive(false);
        }

        for (int i = 0; i < this.transform.childCount; ++i)
        {
            Transform child = this.transform.GetChild(i);

            if (child.gameObject.activeSelf)
            {
                return;
            }
        }

        gameObject.SetActive(false);
    }
}

class NoChildDestruct : MonoBehaviour
{
    void Update()
    {
        if (this.transform.childCount == 0)
        {
            GameObjectPool.Destroy(gameObject);
        }

        for (int i = 0; i < this.transform.childCount; ++i)
        {
            Transform child = this.transform.GetChild(i);

            if (child.gameObject.activeSelf)
            {
                return;
            }
        }

        GameObjectPool.Destroy(gameObject);
    }
}

public class TimerDeadScript : MonoBehaviour
{
    bool m_disabled = false;
    public float m_timer = 1.0f;
    float m_remainTime = float.MaxValue;
    private CreatureScript m_creature;

    void Awake()
    {
        // The creature is fetched once in Awake and used by both the immediate Die call and the
        // timed one.
        m_creature = gameObject.GetComponent<CreatureScript>();
    }

    void Start()
    {
    }

    void OnEnable()
    {
        m_disabled = false;

        if (m_timer <= 0.0f)
        {
            m_creature.Die(DefeatType.None, null, true, true, true);

            m_disabled = true;
            return;
        }

        m_remainTime = m_timer;
        m_disabled = false;
    }

    void OnDisable()
    {
        m_remainTime = m_timer;
        m_disabled = true;
    }

    void Update()
    {
        if (m_disabled)
        {
            return;
        }

        m_remainTime -= Engine.Instance.DeltaTime ;
        if (m_remainTime <= 0.0f)
        {
            m_creature.Die(DefeatType.None, null, true, true, true);

            m_disabled = true;
        }
    }
}
