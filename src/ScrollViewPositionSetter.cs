/*
 * Moves the grid so its first cell's centre sits half a cell below the panel's top edge, minus
 * half the clip softness. For example, view 400, softness 20 and cell height 100 give y = 140.
 */
using UnityEngine;

public class ScrollViewPositionSetter : MonoBehaviour {
    public UIPanel m_scrollViewPanel;
    public UIGrid m_scrollViewGrid;
    private void Awake() {
        int viewHeight = (int) (m_scrollViewPanel.GetViewSize().y / 2 - m_scrollViewPanel.clipSoftness.y /2 );
        int halfCellHeight = (int) (m_scrollViewGrid.cellHeight / 2);
        m_scrollViewGrid.transform.localPosition = new Vector3(m_scrollViewGrid.transform.localPosition.x, viewHeight - halfCellHeight);
    }
}
