/*
 * Gives every Renderer on this object and its children the sorting order m_orderInLayer. It
 * applies at Start, and again whenever the component's "Execute" context-menu entry is run.
 */
using UnityEngine;

public class SortingLayerOverrider : MonoBehaviour
{
    public int m_orderInLayer;

    void Start()
    {
        Renderer[] renderer = gameObject.GetComponentsInChildren<Renderer>();
        for (int i=0; i < renderer.Length; i++)
        {
            for (int j=0; j < renderer[i].materials.Length; j++)
            {
                renderer[i].sortingOrder = m_orderInLayer;
            }
        }
    }

    /// <summary>
    /// The context-menu entry lets the order be reapplied from the inspector, without waiting for
    /// Start.
    /// </summary>
    [ContextMenu("Execute")]
    private void ApplySortingOrderNow()
    {
        Renderer[] renderer = gameObject.GetComponentsInChildren<Renderer>();
        for (int i = 0; i < renderer.Length; i++)
        {
            for (int j = 0; j < renderer[i].materials.Length; j++)
            {
                renderer[i].sortingOrder = m_orderInLayer;
            }
        }
    }
}
