/*
 * Component whose only content is one integer, m_targetIndex, with no behaviour.
 */
using UnityEngine;

public class CoverMaterialTarget : MonoBehaviour
{
    public int m_targetIndex;
}
