/*
 * Returns its object to GameObjectPool once the particle system has no live particles, polling
 * every half second from a coroutine that starts on each enable.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Assets.Script.Engine;

[RequireComponent(typeof(ParticleSystem))]
public class AutoDestructShuriken : MonoBehaviour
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

            // Passing true also counts particles in child systems.
            if (!m_ps.IsAlive(true))
            {
                GameObjectPool.Destroy(gameObject);
                yield break;
            }
        }
    }

    ParticleSystem m_ps;
}
