/*
 * Shows or hides one co-op indicator per index and turns it about the Z axis by the given angle;
 * the two arrays are read with the same index.
 */
using UnityEngine;

public class CoopIndicatorContainer : MonoBehaviour
{
    public GameObject[] m_coopOutsideIndicators;
    public UILabel[] m_coopOutsideIndicatorLabels;

    public void SetIndicator(int index, bool enabled, float rotation)
    {
        m_coopOutsideIndicators[index].SetActive(enabled);

        if (!enabled)
        {
            return;
        }

        m_coopOutsideIndicators[index].transform.rotation = Quaternion.Euler(0.0f, 0.0f, rotation);
        // The label is turned back by the same angle, so its text stays level while the parent
        // indicator rotates.
        m_coopOutsideIndicatorLabels[index].transform.localRotation = Quaternion.Euler(0.0f, 0.0f, -rotation);
    }
}
