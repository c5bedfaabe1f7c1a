/*
 * Staggers activation of the listed objects: each is deactivated, then switched back on after its
 * own delay, with one coroutine per entry started on every enable.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class ChildrenDelayScript : MonoBehaviour
{
    void Awake()
    {
        DisableChildren();
    }

    void OnEnable()
    {
        DisableChildren();

        foreach (Element element in m_children)
        {
            StartCoroutine(element.DelayCoroutine());
        }
    }

    void DisableChildren()
    {
        foreach (Element element in m_children)
        {
            if (element.m_gameObject != null)
            {
                element.m_gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Starts as an empty array so the loops have an array to walk even with no entries.
    /// </summary>
    public Element[] m_children = new Element[0];

    [Serializable]
    public class Element
    {
        public GameObject m_gameObject;
        public float m_delayTime;

        public IEnumerator DelayCoroutine()
        {
            // Entries without an object end at once instead of waiting.
            if (m_gameObject == null)
            {
                yield break;
            }

            yield return new WaitForSeconds(m_delayTime);

            m_gameObject.SetActive(true);
        }
    }
}
