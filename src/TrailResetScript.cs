/*
 * Clears the trail's points whenever the object is enabled or disabled, so a reused object does
 * not draw a streak from its old position.
 */
using UnityEngine;

public class TrailResetScript : MonoBehaviour
{
    private TrailRenderer m_trailRenderer;

	private void Awake()
    {
        m_trailRenderer = gameObject.GetComponent<TrailRenderer>();
    }

    private void OnEnable()
    {
        if (m_trailRenderer != null)
        {
            m_trailRenderer.Clear();
        }
    }

    private void OnDisable()
    {
        if (m_trailRenderer != null)
        {
            m_trailRenderer.Clear();
        }
    }
}
